/*
 * Drives the in-game HUD. Callers invoke OnUIUpdate to redraw score, life and remaining time from
 * GameManager, with UpdateUI subscribed in Start and removed in OnDestroy. ImageChage animates the
 * countdown image with DOTween and re-enables clicking after the final frame. Appear and
 * AppearScore spawn short-lived "+score" popups.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{   
    [SerializeField] private Text scoreText;
    [SerializeField] private Text lifeText;
    [SerializeField] private Text LeftText;
    [SerializeField] private Image countImage;
    [SerializeField] private GameObject addscore;
    [SerializeField] private Transform adscorePos;
    [SerializeField] private Transform spawnTransform;
    [SerializeField] private Sprite[] sprites;

    public Image Heart;
    public Action OnUIUpdate;

    /// <summary>
    /// n indexes sprites, and the scale starts flattened on Y so the image stretches in. When n is
    /// 0, the stretch is faster (0.2s), a 0.3s fade starts with it, and
    /// GameManager.Instance.Clickable is set only when the stretch completes. Every other n just
    /// stretches in over 0.75s.
    /// </summary>
    public void ImageChage(int n)
    {
        if(n == 0)
        {
            countImage.sprite = sprites[n];
            countImage.rectTransform.localScale = new Vector3(1,0,1);
            countImage.rectTransform.DOScaleY(1,0.2f).SetEase(Ease.OutQuint).OnStart(()=>{countImage.DOFade(0,0.3f);}).OnComplete(()=>{GameManager.Instance.Clickable = true;});
        }
        else
        {
            countImage.sprite = sprites[n];
            countImage.rectTransform.localScale = new Vector3(1,0,1);
            countImage.rectTransform.DOScaleY(1,0.75f).SetEase(Ease.OutQuint);
        }
    }

    /// <summary>
    /// Spawns the popup under spawnTransform with a random offset of up to 30 units on each axis
    /// and destroys it after 0.6s. AppearScore does the same under adscorePos.
    /// </summary>
    public void Appear(int score)
    {
        GameObject ex = Instantiate(addscore, spawnTransform);
        Vector3 vec = new Vector3(UnityEngine.Random.Range(-30f,30f),UnityEngine.Random.Range(-30f,30f),0);
        ex.GetComponent<RectTransform>().anchoredPosition = vec;
        ex.GetComponent<UnityEngine.UI.Text>().text = "+"+score.ToString();
        Destroy(ex, 0.6f);
    }
    public void AppearScore(int score)
    {
        GameObject ex = Instantiate(addscore, adscorePos);
        Vector3 vec = new Vector3(UnityEngine.Random.Range(-30f,30f),UnityEngine.Random.Range(-30f,30f),0);
        ex.GetComponent<RectTransform>().anchoredPosition = vec;
        ex.GetComponent<UnityEngine.UI.Text>().text = "+"+score.ToString();
        Destroy(ex, 0.6f);
    }
    void Start()
    {
        OnUIUpdate += UpdateUI;
    }

    void OnDestroy()
    {
        OnUIUpdate -= UpdateUI;
    }
    
    void UpdateUI()
    {
        // The "000000" format pads to six digits, so 4250 shows as "Total | 004250".
        scoreText.text = "Total | " + GameManager.Instance.TotalScore.ToString("000000");
        lifeText.text = GameManager.Instance.Life.ToString();
        LeftText.text = GameManager.Instance.LeftTime.ToString();
    }
}
