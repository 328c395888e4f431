using Xunit;

/// <summary>The Login scene opens from the example's start and its first checks answer.</summary>
public class StartTests : AppTest
{
	[Fact]
	public void SignInChecksNameThenPassword()
	{
		string shown = Run("call LoginController.Login_Click", "show");
		Assert.Contains("scene: Login", shown);
		Assert.Contains("message: Message | Please input a user name", shown);
		shown = Run("click OkButton", "show");
		Assert.DoesNotContain("message:", shown);
		shown = Run("type LoginWindows/UserNameInputField demo", "call LoginController.Login_Click", "show");
		Assert.Contains("message: Message | Please input a password", shown);
	}
}
