// Named in the shouts sheet's "Category" column.
public enum ShoutCategoryID
{
	Hi,
	UserDirect,
	BattleCry,
	EnemyAppear
}
