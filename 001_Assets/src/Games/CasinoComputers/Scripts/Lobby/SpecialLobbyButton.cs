/*
 * After the base release handling succeeds, builds a gamelocation/url dictionary for this exact
 * type only, not subclasses, using "NA" when url is null.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpecialLobbyButton : LobbyGridButton
{
    public string gamelocation {
        get; set;
    }
    public string url {
        get; set;
    }

    protected override bool OnUp()
    {
    	if (!base.OnUp())
    		return false;

    	if(this.GetType() == typeof(SpecialLobbyButton))
    	{
            var eventData = new Dictionary<string, string>();
            eventData.Add("gamelocation", gamelocation);
            eventData.Add("url", url == null ? "NA" : url);
    	}

        return true;
    }
}
