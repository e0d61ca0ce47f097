// Stands in for the OnePF OpenIAB plugin's OptionsVerifyMode, the enum OnePF/Options.cs names.
namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING,
		VERIFY_SKIP,
		VERIFY_ONLY_KNOWN
	}
}
