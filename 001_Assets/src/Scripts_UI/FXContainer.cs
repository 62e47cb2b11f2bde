/*
 * Scales every particle system on this object and its children by one shared factor, relative to
 * the start size and speed each had when first captured. The first UpdateSystems call, from Start
 * or the UniformScale setter, snapshots those originals, so later scale changes multiply the
 * originals instead of compounding. Optionally deactivates and destroys the object after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class FXContainer : MonoBehaviour {


    /// <summary>
    /// Original values for one system; scaling is always applied to these, never to the current
    /// values.
    /// </summary>
    private class PSysStartState
    {
        public ParticleSystem sys;
        public float startingSize;
        public float startingSpeed;

        public PSysStartState(ParticleSystem theSys)
        {
            sys = theSys;
            startingSize = theSys.startSize;
            startingSpeed = theSys.startSpeed;
        }
    }

    private List<PSysStartState> psysStartStates = new List<PSysStartState>();

    public float AutoDestructTime = -1f;
    private float _uniformScale = 1f;
    public float UniformScale
    {
        get 
        {
            return _uniformScale;
        }
        set
        {
            _uniformScale = value;
            UpdateSystems();
        }
    }

	// Use this for initialization
	void Start () 
    {
        UpdateSystems();
        // Zero or the default -1 disables auto destruction.
        if (AutoDestructTime > 0f)
        {
            Invoke("DestroyMe", AutoDestructTime);
        }
	}

    private void DestroyMe()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private void InitSystems()
    {
        ParticleSystem sys = GetComponent<ParticleSystem>();
        if (sys != null)
        {
            psysStartStates.Add(new PSysStartState(sys));
        }
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem psys in systems)
        {
            psysStartStates.Add(new PSysStartState(psys));
        }
    }

    private void UpdateSystems()
    {
        // Lazy capture; an object with no particle systems rescans on every update.
        if (psysStartStates.Empty())
            InitSystems();

        foreach (PSysStartState state in psysStartStates)
        {
            state.sys.startSize = state.startingSize * _uniformScale;
            state.sys.startSpeed = state.startingSpeed * _uniformScale;
        }
    }

}
