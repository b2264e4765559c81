/*
 * Shows up to three dots for the slices of the current battle. OnEnable re-finds the red dot
 * children, reads the BattleData of the current battle, and lays out the backgrounds and dots.
 * UpdateCurrentDot is called repeatedly and redraws only when the battle's current slice index has
 * changed. A battle with a single slice shows no dots and no backgrounds.
 */
using UnityEngine;

public class UISlicesBar : MonoBehaviour {

    public GameObject bg2Dots;
    public GameObject bg3Dots;

    protected GameManager gameManager;

    protected BattleData currentBattleData;
    protected int currentDot;
    protected bool currentDotActive;
    protected GameObject[] dots = new GameObject[3];
    public GameObject[] dotsBlack = new GameObject[3];
    /// <summary>
    /// Stays at -1 until IngameStarted stores the master clock's total time; Reset puts it back to
    /// -1.
    /// </summary>
    protected float dotBlinkTimer = -1f;
    
    void OnEnable()
    {
        // Get references
        gameManager = GameManager.Instance;

        // Reset dots info
        Reset();

        // Get current battle
        if (gameManager.currentBattleGO == null) return;
        currentBattleData = gameManager.currentBattleGO.GetComponent<BattleData>();

        // Init slices dots
        if (currentBattleData != null)
        {
            InitSlicesDots(currentBattleData.slices.Length);
            SetSlicesDots();            
        }
    }

    public void IngameStarted()
    {
        dotBlinkTimer = TimeManager.Instance.MasterSource.TotalTime;
    }

    private void Reset()
    {
        currentDotActive = false;
        dotBlinkTimer = -1f;
        // Init dots ui references
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i] = transform.FindChild("Dot" + (i + 1) + "/Red").gameObject;
        }
    }

    public void InitSlicesDots(int slices)
    {
        currentBattleData = gameManager.currentBattleGO.GetComponent<BattleData>();
        bg2Dots.SetActive(slices == 2);
        bg3Dots.SetActive(slices == 3);
        for (int i = 0; i < dots.Length; i++)
        {
            // With 3 slices: i = 0 gives 0 < 3, i = 1 gives 1 < 2, i = 2 gives 2 < 1 false, so two
            // red dots show; with 2 slices only dot 0 shows.
            bool active = i < slices - i && slices - i > 1;
            dots[i].SetActive(active);
        }

        dotsBlack[1].SetActive(slices == 2 || slices == 3);
        dotsBlack[2].SetActive(slices == 3);
        // The first black dot mirrors the second, so it shows for 2 or 3 slices.
        dotsBlack[0].SetActive(dotsBlack[1].activeSelf);
    }

    private void SetSlicesDots()
    {
        // Get current slice idx
        currentDot = currentBattleData.CurrentSliceIdx;        

        // Set ui
        for (int i = 0; i < dots.Length; i++)
        {
            // With 3 slices and slice index 0 or 1, all three dots pass i <= 3 or i <= 2; at index
            // 2 only dots 0 and 1 pass i <= 1.
            bool active = i <= currentBattleData.slices.Length - currentDot && currentBattleData.slices.Length > 1;
            dots[i].SetActive(active);            
        }
    }

    public void UpdateCurrentDot()
    {
        if (currentBattleData == null) return;
        
        // currentDot holds the index last drawn, so the dots are only reset when the battle has
        // moved to another slice.
        if (dots[0] != null && currentDot != currentBattleData.CurrentSliceIdx)
        {
            SetSlicesDots();
        }
    }
}
