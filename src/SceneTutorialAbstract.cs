/*
 * Base for tutorial scene objects: PreEnter points Grid.instance at this object's Grid, asks
 * GameManager for the dynamic tutorial, then runs the subclass's Enter.
 */
using UnityEngine;

using System.Collections;

public abstract class SceneTutorialAbstract : MonoBehaviour
{
    public float MinLoadTime;

    protected SceneLevel m_ScreenGame
    {
        get
        {
            return GameScene.Instance as SceneLevel;
        }
    }

    public void PreEnter()
    {
        Grid.instance = GetComponent<Grid>();
        GameManager.instance.InstantiateDynamicTutorial();
        Enter();
    }

    public abstract void Enter();
    public abstract IEnumerator TimedEnter();
}
