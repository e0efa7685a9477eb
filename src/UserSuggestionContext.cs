/*
 * Binds this context to UIType.UserSuggestionView with no extra data.
 */
using Pelvavik;

public class UserSuggestionContext : BaseContext
{
	public UserSuggestionContext() : base(UIType.UserSuggestionView)
	{
	}
}
