/*
 * Fills the result screen once on Start from the GameManager singleton's counters and total score.
 * It turns the score into a rank string through fixed thresholds and uses that rank to choose an
 * icon sprite. All values are read before the GameManager component found in the scene is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoader : MonoBehaviour
{
    public Text savedSnowmanCnt;
    public Text mistakeSnowmanCnt;
    public Text crashedSnowmanCnt;
    public Text resultText;
    public Text rankText;
    public SpriteRenderer SR;
    public Sprite[] resultIcon;

    void Start()
    {
        int totalScore = GameManager.Instance.TotalScore;
        savedSnowmanCnt.text = GameManager.Instance.savedSnowman.ToString();
        mistakeSnowmanCnt.text = GameManager.Instance.mistakeSnowman.ToString();
        crashedSnowmanCnt.text = GameManager.Instance.crashedSnowman.ToString();
        resultText.text = totalScore.ToString();
        string rank = GetRank(totalScore);
        rankText.text = rank;
        ApplyRankSprite(rank);
        Destroy(FindFirstObjectByType<GameManager>());
    }

    /// <summary>
    /// Thresholds are checked from the highest down, so the first match wins. For example, 70000
    /// fails 80000 but passes 65000 and gives "S". Anything under 10000, including negative scores,
    /// gives "F".
    /// </summary>
    string GetRank(int score)
    {
        if (score >= 93000) return "SSS!";
        if (score >= 80000) return "SS";
        if (score >= 65000) return "S";
        if (score >= 50000) return "A";
        if (score >= 35000) return "B";
        if (score >= 20000) return "C";
        if (score >= 10000) return "D";
        
        return "F";
    }

    /// <summary>
    /// Index rises with rank from D (1) to SSS! (7), and F falls to the default of 0. An "A" rank
    /// reads slot 4, so resultIcon needs at least five entries for it.
    /// </summary>
    void ApplyRankSprite(string rank)
    {
        int index = 0;
        switch (rank)
        {
            case "D":
                index = 1;
                break;
            case "C":
                index = 2;
                break;
            case "B":
                index = 3;
                break;
            case "A":
                index = 4;
                break;
            case "S":
                index = 5;
                break;
            case "SS":
                index = 6;
                break;
            case "SSS!":
                index = 7;
                break;
            default:
                index = 0;
                break;
        }
        // A short array or an empty slot only logs a warning and leaves the previous sprite in
        // place.
        if (index < resultIcon.Length && resultIcon[index] != null)
        {
            SR.sprite = resultIcon[index];
        }
        else
        {
            Debug.LogWarning("Result Icon sprite missing or index out of range");
        }
    }
}
