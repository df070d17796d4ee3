public enum ModalDialogTypeID
{
	Simple_1Button,
	Simple_2Button,
	PurchaseConfirmation,
	StarterPackPurchaseConfirmation
}
