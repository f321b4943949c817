/*
 * How spreadsheet data is applied: not at all, replaced, merged, or only new terms added.
 */
namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,
		Merge,
		AddNewTerms
	}
}
