using System;
using UnityEngine;

//call fancy lambda callback OnDestory (for clickable tk2d UI destroy the containing game object)//clean and simple
//watch out for destroyed memory being accessed and called back
public class DestroyCB : MonoBehaviour
{
	public event Action Callback; 
	void OnDestroy() 
	{ 
		if (Callback != null) 
		{ 
			Callback(); 
		}
	}
}
