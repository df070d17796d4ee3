/// <summary>
/// A ChanceBag under the name the merge recipes use: items with weights, one picked at random by weight.
/// </summary>
public class WeightedList<T> : ChanceBag<T>
{
    public T GetRandomElementWeighted()
    {
        return Random();
    }
}
