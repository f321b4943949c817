/*
 * Kinds of asset a localization term can hold, from text to a generic Object.
 */
namespace I2.Loc
{
	public enum eTermType
	{
		Text,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		Object
	}
}
