using Xunit;

public class FoundationTests
{
	[Fact]
	public void Placeholder()
	{
		Assert.NotNull(new FluentString("a"));
	}
}
