// Initializing until the store answers.
public enum BillingStateID
{
	Initializing,
	Ready,
	Error
}
