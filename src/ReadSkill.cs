/// <summary>
/// The tower skills whose tables MainMenuController reads at start.
/// </summary>
[System.Serializable]
public struct ReadSkill
{
    public Skill.BaseSkill[] skills;
}
