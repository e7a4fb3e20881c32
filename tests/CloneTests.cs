using pelroNix;
using Xunit;

namespace pelroNix.Tests
{
    public class CloneTests
    {
        private sealed class Item : ICloneable<Item>
        {
            public string Label;
            public Item Clone() => new Item { Label = Label };
            object System.ICloneable.Clone() => Clone();
        }

        [Fact]
        public void CloneableListCopiesItemsSoTheCopySharesNone()
        {
            var list = new CloneableList<Item> { new Item { Label = "2024" } };
            var copy = list.Clone();
            copy[0].Label = "2025";
            Assert.Equal("2024", list[0].Label);
            Assert.NotSame(list[0], copy[0]);
        }
    }
}
