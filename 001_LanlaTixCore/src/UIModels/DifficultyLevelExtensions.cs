/*
 * Maps each DifficultyLevel to what the UI needs to present it. These are a localized label, a
 * background color and a text color, the colors given as integers written with six hex digits.
 * VeryBeginner uses LocalizedStrings.Level0, while Level1 to Level5 use the strings of the same
 * number.
 */
namespace LanlaTix.Core.UIModels
{
    public static class DifficultyLevelExtensions
    {
        public static string ToTextDescription(this DifficultyLevel level, bool upperCase = false)
        {
            // A level matched by no case keeps this empty string instead of a label.
            var desc = string.Empty;
            switch (level)
            {
                case DifficultyLevel.VeryBeginner:
                    desc = LocalizedStrings.Level0;
                    break;

                case DifficultyLevel.Level1:
                    desc = LocalizedStrings.Level1;
                    break;

                case DifficultyLevel.Level2:
                    desc = LocalizedStrings.Level2;
                    break;

                case DifficultyLevel.Level3:
                    desc = LocalizedStrings.Level3;
                    break;

                case DifficultyLevel.Level4:
                    desc = LocalizedStrings.Level4;
                    break;

                case DifficultyLevel.Level5:
                    desc = LocalizedStrings.Level5;
                    break;
            }
            // ToUpper without arguments uses the current culture's casing rules.
            return upperCase ? desc.ToUpper() : desc;
        }

        public static int ToBackgroundHexColor(this DifficultyLevel level)
        {
            switch (level)
            {
                case DifficultyLevel.VeryBeginner:
                    return 0xe1e1e1;

                case DifficultyLevel.Level1:
                    return 0xff8604;

                case DifficultyLevel.Level2:
                    return 0x52b44e;

                case DifficultyLevel.Level3:
                    return 0x27a6c6;

                case DifficultyLevel.Level4:
                    return 0xb08248;

                case DifficultyLevel.Level5:
                    return 0x2b2b2b;

                // Unknown values get the same background as VeryBeginner.
                default:
                    return 0xe1e1e1;
            }
        }

        public static int ToTextHexColor(this DifficultyLevel level)
        {
            switch (level)
            {
                case DifficultyLevel.VeryBeginner:
                    return 0x535353;

                case DifficultyLevel.Level1:
                case DifficultyLevel.Level2:
                case DifficultyLevel.Level3:
                case DifficultyLevel.Level4:
                case DifficultyLevel.Level5:
                    // All numbered levels share one text color. Only VeryBeginner and unknown
                    // values use the other one.
                    return 0xffffff;

                default:
                    return 0x535353;
            }
        }
    }
}
