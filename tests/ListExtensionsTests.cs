using System.Collections.Generic;
using Xunit;

public class ListExtensionsTests
{
    [Fact]
    public void WeightedPickIsRepeatableForASeed()
    {
        var items = new List<string> { "a", "b", "c" };
        ListExtensions.InitSeed(7);
        var first = new List<string>();
        for (int i = 0; i < 5; i++) first.Add(items.RandomElementByWeight(x => 1f));
        ListExtensions.InitSeed(7);
        for (int i = 0; i < 5; i++) Assert.Equal(first[i], items.RandomElementByWeight(x => 1f));
    }
}
