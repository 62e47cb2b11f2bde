using System;
using UnityEngine;
using CallaZa;

// A class for displaying the unique device identifier for the device the game is
// currently being run upon on the ui.
public class DeviceIDMediator : MonoBehaviour 
{
	private tk2dTextMesh m_TextContainer;
	private string m_sUserID;
	
	// Use this for initialization
	void Start () 
	{
		try
		{
			m_TextContainer = transform.GetComponent<tk2dTextMesh>();
			if(m_TextContainer != null && m_TextContainer.enabled)
			{
				m_sUserID = SystemInfo.deviceUniqueIdentifier;
				m_TextContainer.text = m_sUserID;
				if(m_TextContainer.text != null)
				{
					m_TextContainer.Commit();
				}
			}
		}
		catch(Exception ex)
		{
			Debug.LogErrorFormat("Exception in DeviceIDMediator.Start()\n{0}", ex.Message);	
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
