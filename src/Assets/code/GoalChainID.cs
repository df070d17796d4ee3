// Named in the goals sheet's "Chain" column.
public enum GoalChainID
{
    NONE,
    A,
    B,
    C
}
