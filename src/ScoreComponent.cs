using UnityEngine;

/// <summary>
/// Per-controller score of the round. For the local player (ReadBestScore) the record is read from,
/// and a new one saved under, the PlayerPrefs key "&lt;MapLastName&gt;_BestScore" that the menu shows.
/// </summary>
public class ScoreComponent : MonoEnhance
{
    public delegate void ENotify_ScoreChanged(AController thisCtl, int value, int bestValue);
    public event ENotify_ScoreChanged OnNotify_ScoreChanged;

    protected int currentScore;
    protected int bestScore;
    protected bool keepsRecord;

    public AController Controller { get; private set; }
    public int CurrentScore { get { return currentScore; } }
    public int BestScore { get { return bestScore; } }
    public bool IsNewRecord { get; protected set; }

    public static string BestScoreKey { get { return PlayerPrefs.GetString("MapLastName", string.Empty) + "_BestScore"; } }

    public void AttachTo(AController thisCtl)
    {
        Controller = thisCtl;
    }
    public void DeattachFrom() { Controller = null; }
    public void Respawn()
    {
        currentScore = 0;
        bestScore = 0;
        keepsRecord = false;
        IsNewRecord = false;
        notifyChanged();
    }

    public void ReadBestScore()
    {
        keepsRecord = true;
        bestScore = PlayerPrefs.GetInt(BestScoreKey, 0);
        notifyChanged();
    }

    public void AddScore(int amount)
    {
        SetCurrentScore(currentScore + amount);
    }

    /// <summary>
    /// A score above the record becomes the record, and is saved when this controller keeps one.
    /// </summary>
    public void SetCurrentScore(int score)
    {
        currentScore = score;
        if (currentScore > bestScore)
        {
            bestScore = currentScore;
            if (keepsRecord)
            {
                IsNewRecord = true;
                PlayerPrefs.SetInt(BestScoreKey, bestScore);
            }
        }
        notifyChanged();
    }

    protected void notifyChanged()
    {
        if (null != OnNotify_ScoreChanged)
        {
            OnNotify_ScoreChanged(Controller, currentScore, bestScore);
        }
    }
}
