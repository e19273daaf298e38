// Stand-in for the Twitter plugin (iOS): no Twitter account here, so there is no tweet sheet.
public static class TwitterBinding
{
	public static bool isTweetSheetSupported()
	{
		return false;
	}

	public static bool canUserTweet()
	{
		return false;
	}
}
