/*
 * Fills one result row: Init(2, name, 340) shows "2. " before the name and "340" as the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResultRanking : MonoBehaviour
{
    public Text txtName;
    public Text txtScore;

    public void Init(int rank, string name, int score)
    {
        txtName.text = string.Format("{0}. {1}", rank, name);
        txtScore.text = score.ToString();
    }
}
