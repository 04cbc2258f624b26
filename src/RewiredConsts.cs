/*
 * Lists the input action ids; Host.RunLine finds them by field name for its press command, so
 * renaming one changes the word it accepts.
 */
namespace RewiredConsts
{
	public static class Actions
	{
		public const int Start                = 0;
		public const int UISelect             = 1;
		public const int UIBack               = 2;
		public const int UISwitchLeftPrimary  = 3;
		public const int UISwitchRightPrimary = 4;
		public const int UIRotate             = 5;
	}
}
