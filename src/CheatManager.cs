/*
 * Pressing the top-row 1 key adds five levels to the local player's upgrade component.
 */
using UnityEngine;

public class CheatManager : MonoSingleton<CheatManager>
{
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            MonoSingleton<GameManager>.Instance.thisPlayer.UpgradeComp.AddLevels(5);
        }
    }
}
