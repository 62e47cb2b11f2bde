/*
 * Keeps a lazily created singleton wheel model built from JSON and draws weighted spin results
 * from it. A new ConfigKey string is itself parsed as the wheel JSON:
 * DeserializeBlackjackSpinConfig passes it to InitModelFromConfig, which builds indexed wedges,
 * total weight and segment count and sets the complete and switched flags. GenerateSpinResult
 * picks a wedge by weight, and SetFinalRotation turns the winning index into a stopping angle
 * inside that wedge. A null string instead schedules a five-second one-shot timer.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using MiniJSON;



public class BlackjackWheelSpinModel
{
    private static BlackjackWheelSpinModel _instance = null;

	public const string CONFIG_KEY_DEFAULT = "default";

    public class BlackjackSpinResult : DailySpinResult
    {
        public void SetFinalRotation(List<BlackjackSpinWheelWedgeMediator> wedgeMediators)
        {
            // An out-of-range WinIndex leaves m_fFinalRotation unchanged.
            if (this.WinIndex >= 0 && this.WinIndex < wedgeMediators.Count)
            {
                BlackjackSpinWheelWedgeMediator winningWedge = wedgeMediators[this.WinIndex];
                int segment = UnityEngine.Random.Range(0, winningWedge.NumPegs);
                // This is the offset from the wedge centre to the middle of its first segment.
                // Example: 3 pegs at 10 degrees give -15 + 5 = -10, so with the wedge at 90
                // degrees, segments 0..2 stop at 80, 90 and 100, each a segment centre.
                float targetSegmentDeg = -(winningWedge.NumPegs * winningWedge.DegreesPerSegment) / 2.0f + winningWedge.DegreesPerSegment / 2.0f;
                m_fFinalRotation = winningWedge.RotationAroundWheel + targetSegmentDeg + segment * winningWedge.DegreesPerSegment;

                // Allow some random play in the stopping position but keep it inside the wedge
                float buffer = winningWedge.DegreesPerSegment - (FinalRotationPostBuffer * 2.0f);
                // If FinalRotationPostBuffer is 2 with 10-degree segments, buffer is 6 and the
                // stop lands up to 3 degrees either side of the centre. A non-positive buffer adds
                // no jitter.
                if (buffer > 0)
                {
                    float extra = UnityEngine.Random.value * buffer;
                    m_fFinalRotation += (extra - (buffer / 2.0f));
                }
            }
        }
    }

    private BlackjackWheelSpinModel()
    {
        InitConfigData( null, null );

    }

    public static BlackjackWheelSpinModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BlackjackWheelSpinModel();
                // Init only sets the init-complete flag and parses no config, so m_wheelModel
                // stays null until ConfigKey or WheelData supplies one.
                _instance.Init( null, null );
            }

            return _instance;
        }
    }

    public static BlackjackSpinResult GenerateSpinResult()
    {
        // This draws in [0, total weight) and walks the cumulative weights. With weights 3 and 1,
        // draws 0-2 select the first wedge and 3 selects the second.
        int wedgeSelector = UnityEngine.Random.Range(0, Instance.m_wheelModel.GetTotalWeight());
        int weight = 0;
        
        WedgeModel selectedWedge = null;
        BlackjackSpinResult spinResult = new BlackjackSpinResult();
        
        // Get the odds
        foreach (WedgeModel wedge in Instance.m_wheelModel.Wedges)
        {
            weight += (int)wedge.Weight;
            if (wedgeSelector < weight)
            {
                selectedWedge = wedge;
                spinResult.RespinCount = (int)selectedWedge.RespinAward;
                spinResult.WinAmount = selectedWedge.ChipAward;
                spinResult.WinIndex = selectedWedge.index;
                break;
            }
        }
        
        // If no wedge is reached, for example with zero total weight, the result comes back
        // without wedge data.
        return spinResult;
    }

    ~BlackjackWheelSpinModel()
    {
        if (m_configRefetchTimer != null)
        {
            m_configRefetchTimer.Stop();
            m_configRefetchTimer.Elapsed -= InitConfigData;
            m_configRefetchTimer.Dispose();
            m_configRefetchTimer = null;
		}
    }

    public void Init( System.Object sender, System.Timers.ElapsedEventArgs e )
    {
        m_bInitComplete = true;
    }

    private void InitConfigData( System.Object sender, System.Timers.ElapsedEventArgs e )
    {
		// This runs from the constructor with no timer, and as the refetch timer's Elapsed
		// handler, where it stops and disposes that timer.
		if ( m_configRefetchTimer != null )
		{
			m_configRefetchTimer.Stop();
			m_configRefetchTimer.Dispose();
		}
		
	}

    private void DeserializeBlackjackSpinConfig( string config )
    {
        if ( config != null )
        {
            Debug.LogFormat ( "DeserializeBlackjackSpinConfig - Config Received:\n{0}", config );
            m_wheelConfigs = Json.Deserialize(config) as Dictionary<string, object>;
            InitModelFromConfig( m_sConfigKey );
        }
        else
        {
            m_bConfigComplete = false;
            // With AutoReset off, Elapsed fires once, and System.Timers raises it on a thread-pool
            // thread, not Unity's main thread.
            m_configRefetchTimer = new System.Timers.Timer(5000);//5000ms = 5 seconds
            m_configRefetchTimer.AutoReset = false;
            m_configRefetchTimer.Elapsed += InitConfigData;
            m_configRefetchTimer.Start();
        }
    }

    private void InitModelFromConfig( string json ) {
        Dictionary<string, object> config = Json.Deserialize(json) as Dictionary<string, object>;
        if ( config != null )
        {
            m_bConfigSwitched = true; // track to allow the wheel to adjust the sectors information
            m_sConfigKey = json;
            m_curWheelConfig = config;
            m_wheelModel = new WheelModel();
            if ( m_curWheelConfig.ContainsKey("animation") && m_curWheelConfig["animation"] != null )
            {
                m_wheelModel.InitAnimationData( m_curWheelConfig["animation"] );
            }

            m_wheelModel.Wedges = new List<WedgeModel>();
            int numSegments = 0;
            // A missing wedges key throws KeyNotFoundException; a non-list value leaves the wheel
            // with no wedges.
            List<object> wedges = m_curWheelConfig["wedges"] as List<object>;
            if ( wedges != null )
            {
                int i = 0;
                foreach ( object thisWedge in wedges )
                {
                    // Non-object entries are skipped without using an index, so each wedge's index
                    // equals its position in Wedges.
                    if ( thisWedge is Dictionary<string, object> )
                    {
                        WedgeModel newWedge = new WedgeModel(thisWedge as Dictionary<string, object> );
                        numSegments += (int)newWedge.SegmentCount;
                        m_wheelModel.TotalWeight += (int)newWedge.Weight;
                        newWedge.index = i;
                        m_wheelModel.Wedges.Add( newWedge );
                        ++i;
                    }
                }
            }
            m_wheelModel.NumSegments = numSegments;
            // MiniJSON returns integers as long, hence the type test. A mismatch is only logged,
            // and the summed count is kept.
            if ( m_curWheelConfig.ContainsKey("segmentCount") && m_curWheelConfig["segmentCount"] is long && (long)m_curWheelConfig["segmentCount"] != m_wheelModel.NumSegments )
                Debug.LogErrorFormat( "ERROR: Config specifies wheel segment count of {0}, actual wheel segment count {1}", m_curWheelConfig["segmentCount"].ToString(), m_wheelModel.NumSegments );
            
            m_bConfigComplete = true;
        }
        else
        {
            Debug.LogErrorFormat("BlackjackWheelSpinModel.InitModelFromConfig - ERROR! no configuration found for config key {0}",json);
        }
    }

    /// <summary>
    /// Every successful build sets this flag and nothing here clears it, so readers reset it
    /// through this setter.
    /// </summary>
    public static bool ConfigSwitched
    {
        get { return Instance.m_bConfigSwitched; }
        set { Instance.m_bConfigSwitched = value; }
    }

	public static string ConfigKey
	{
		get { return Instance.m_sConfigKey; }
		set
		{
			// Only a changed value is applied. A null value leaves ConfigComplete false, so the
			// second build is skipped.
			if ( value != Instance.m_sConfigKey )
			{
				Instance.m_sConfigKey = value;
				Instance.DeserializeBlackjackSpinConfig( Instance.m_sConfigKey );
				if ( Instance.m_bConfigComplete )
				{
                    Instance.InitModelFromConfig( Instance.m_sConfigKey );
				}
			}
		}
	}

    public static bool InitComplete
    {
        get { return Instance.m_bInitComplete; }
    }

    public static bool ConfigComplete
    {
        get { return Instance.m_bConfigComplete; }
    }

    public static WheelModel WheelData
    {
        get { return Instance.m_wheelModel; }
        set { Instance.m_wheelModel = value; }
    }
    
    private System.Timers.Timer m_configRefetchTimer;
	private string m_sConfigKey = "blackjack";
    private bool m_bConfigSwitched;
    private bool m_bInitComplete;
    private Dictionary<string, object> m_wheelConfigs;
    private Dictionary<string, object> m_curWheelConfig;
    private bool m_bConfigComplete;
    private WheelModel m_wheelModel;
}
