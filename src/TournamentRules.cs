/*
 * Formats the rules labels on each show by putting fixed numbers (4, 5, and 30 with 5) into the
 * labels' own existing text.
 */
using UnityEngine.UI;

public class TournamentRules : SSController
{
    public Text GrandSeasonLb;
    public Text LimitItemLb;
    public Text GroupLb;

    public override void OnShow()
    {
        base.OnShow();
        GrandSeasonLb.text = GlobalFunction.Format(GrandSeasonLb.text, 4);
        LimitItemLb.text = GlobalFunction.Format(LimitItemLb.text, 5);
        GroupLb.text = GlobalFunction.Format(GroupLb.text, 30, 5);
    }
}
