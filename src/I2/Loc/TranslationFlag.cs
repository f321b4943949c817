/*
 * Byte flags for auto-translation; AutoTranslated_All, at 255, sets every bit.
 */
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch  = 2,
		AutoTranslated_All	  = 255
	}
}
