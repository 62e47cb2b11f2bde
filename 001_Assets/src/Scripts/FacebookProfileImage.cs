/*
 * Each frame, chooses the profile-image path from the login preference. The hide path destroys any
 * profile image and restores the sprite collection, name and scale that Start captured from this
 * object's tk2dSprite. The show path does nothing.
 */
using UnityEngine;

public class FacebookProfileImage : MonoBehaviour
{
	private GameObject 		m_profileImageObject = null;
	private tk2dSprite		m_profileImageSprite = null;

	private tk2dSprite		m_thisSprite;

	private tk2dSpriteCollectionData	m_initialCollection;
	private string						m_initialSpriteName;
	private Vector3						m_initialScale;


	private void Start()
	{
		m_thisSprite = gameObject.GetComponent<tk2dSprite>();
		if (m_thisSprite != null)
		{
			m_initialCollection = m_thisSprite.Collection;
			m_initialSpriteName = m_thisSprite.CurrentSprite.name;
			m_initialScale = m_thisSprite.scale;
		}
	}	

	
	private void Update()
	{
		if (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN)
		{
			ShowProfileImage();
		}
		else
		{
			HideProfileImage();
		}
	}


	private void HideProfileImage()
	{
		if (m_profileImageObject != null)
		{
			Destroy(m_profileImageObject);
			m_profileImageObject = null;

			m_profileImageSprite.gameObject.SetActive(false);
			Destroy(m_profileImageSprite);
			m_profileImageSprite = null;
		}

		// The sprite is restored only when its name has changed, so calling this every frame
		// doesn't reapply the sprite each time.
		if (m_thisSprite.CurrentSprite.name != m_initialSpriteName)
		{
			m_thisSprite.SetSprite(m_initialCollection, m_initialSpriteName);
			m_thisSprite.scale = m_initialScale;
		}
	}


	private void ShowProfileImage()
	{
	}
}
