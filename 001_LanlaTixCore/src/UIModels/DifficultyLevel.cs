namespace LanlaTix.Core.UIModels
{
    /// <summary>
    /// Each value has two names: Core uses VeryBeginner and Level1..Level5, the Android views use
    /// None, Beginner, Easy, Medium, Hard and Experienced. A switch must use only one of each pair.
    /// </summary>
    public enum DifficultyLevel
    {
        VeryBeginner = 0,
        None = VeryBeginner,
        Level1 = 1,
        Beginner = Level1,
        Level2 = 2,
        Easy = Level2,
        Level3 = 3,
        Medium = Level3,
        Level4 = 4,
        Hard = Level4,
        Level5 = 5,
        Experienced = Level5
    }
}
