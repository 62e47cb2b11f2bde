/*
 * Keeps a list of CrossLevelGameobject entries for each scene index and switches their
 * CurrentState together. Awake sizes the outer list to the scene count in build settings,
 * RegisterObject grows it on demand, and ChangeStateForGameobjects applies a state to one index's
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class StandAloneGameobjectsController : MonoBehaviour {

    public List<List<CrossLevelGameobject>> GameobjectListToActivate;

    #region instance
    public StandAloneGameobjectsController() { }
    #endregion

   protected void Awake()
    {
        this.GameobjectListToActivate = new List<List<CrossLevelGameobject>>();

        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            this.GameobjectListToActivate.Add(new List<CrossLevelGameobject>());
        }
    }

    /// <summary>
    /// Grows the outer list until levelindex is valid, and returns false without adding when the
    /// object is already registered for that index.
    /// </summary>
    public bool RegisterObject(int levelindex, CrossLevelGameobject g)
    {
        if (GameobjectListToActivate.Count == 0)
        {
            this.GameobjectListToActivate.Add(new List<CrossLevelGameobject>());
        }
        while (GameobjectListToActivate.Count <= levelindex)
        {
            this.GameobjectListToActivate.Add(new List<CrossLevelGameobject>());
            }

        if (GameobjectListToActivate[levelindex].Contains(g))
        {
            return false;
        }
        this.GameobjectListToActivate[levelindex].Add(g);

        return true;
    }

    /// <summary>
    /// levelindex must be below the list count because it is indexed directly; returns false when
    /// the object was not registered.
    /// </summary>
    public bool UnregisterObject(int levelindex, CrossLevelGameobject g)
    {
        if (this.GameobjectListToActivate[levelindex].Contains(g))
            this.GameobjectListToActivate[levelindex].Remove(g);
        else
            return false;
        return true;
    }

    public void ChangeStateForGameobjects(int levelindex, bool state)
    {
        foreach (CrossLevelGameobject g in GameobjectListToActivate[levelindex])
        {
            // When StateToSwitch is true the object follows the requested state, and when it is
            // false the state is inverted, so a state of true sets CurrentState to false for an
            // inverted object.
            g.CurrentState = g.StateToSwitch ? state : !state;
        }
    }
}
