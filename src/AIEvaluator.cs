using UnityEngine;

/// <summary>
/// 评估器
/// </summary>
/// <remarks>
/// AI Evaluator for AI character
/// </remarks>
public abstract class AIEvaluator
{
    /// <summary>
    /// Bias handed to each evaluator at construction for subclasses to weight their rating.
    /// </summary>
    protected float desiredBias;
    
    /// <summary>
    /// Calculates the rating.
    /// </summary>
    /// <returns>The rating.</returns>
    /// <param name="aCtl">A ctl.</param>
    public abstract float CalculateRating(AController aCtl);
    
    /// <summary>
    /// Gives the goal.
    /// </summary>
    /// <param name="aCtl">A ctl.</param>
    public abstract void GiveGoal(AController aCtl);
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AIEvaluator"/> class.
    /// </summary>
    /// <param name="aBias">A bias.</param>
    public AIEvaluator(float aBias)
    {
        desiredBias = aBias;
    }
}
