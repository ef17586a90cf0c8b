/*
 * Passes its rock's exit-reached event on as LevelDone, raising it only when something has
 * subscribed.
 */
using UnityEngine;
using UnityEngine.Events;

public class RockLevel : MonoBehaviour 
{
    public RockController _rock;

    public event UnityAction LevelDone;

    public void Start()
    {
        _rock.OnExitCellReached += OnLevelDone;
    }

    private void OnLevelDone()
    {
        if (LevelDone == null) return;

        LevelDone();
    }
}
