using UnityEngine;
using System.Collections.Generic;

public class SpinWheelWedgeMediator : MonoBehaviour 
{	
    [SerializeField] tk2dSprite m_backgroundSprite;
	[SerializeField] tk2dSprite m_textSprite;
    [SerializeField] tk2dSprite m_peg;
	[SerializeField] float m_wedgeHeight = 320f;
    [SerializeField] float m_pegScale = .35f;
	[SerializeField] float m_zOrder = -1f;
	public float WedgeHeight
	{
		get{ return m_wedgeHeight; }
	}
	
	[SerializeField] float m_fPegYOffset = 3.0f;
    List<tk2dSprite> m_vPegs;
    public List<tk2dSprite> vPegs { get { return m_vPegs; } }
    float m_fDegreesPerSegment;
    public float DegreesPerSegment { get { return m_fDegreesPerSegment; } }
    public float DegreesInWedge;
    int m_iNumPegs;
    public int NumPegs { get { return m_iNumPegs; } }

    public int index = -1;
    float m_fRotationAroundWheel;
    public float RotationAroundWheel { get { return m_fRotationAroundWheel; } }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {	
	}
	
	/// <summary>
	/// Each peg marks one segment, so the wedge spans numPegs * degreesPerSegment; 4 pegs at 15
	/// degrees give 60. The serialized peg is reused as the first entry, so only numPegs - 1 copies
	/// are made, and 0 or 1 leaves just that one.
	/// </summary>
	public void SetPegs(int numPegs, float degreesPerSegement)
	{
        m_iNumPegs = numPegs;
        m_fDegreesPerSegment = degreesPerSegement;
        DegreesInWedge = m_iNumPegs * m_fDegreesPerSegment;

        ResetPegs();

        //first one already exists
        for (int i = 1; i < m_iNumPegs; i++)
        {
            tk2dSprite newPeg = Instantiate(m_peg);
            newPeg.transform.parent = this.transform;
            m_vPegs.Add(newPeg);
        }
	}

    /// <summary>
    /// RotationAroundWheel keeps only the latest angle passed in, while the transform's rotation
    /// adds up across calls.
    /// </summary>
    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        m_fRotationAroundWheel = angle;
        this.transform.RotateAround(point, axis, m_fRotationAroundWheel);
    }

	/// <summary>
	/// A null name leaves that sprite unchanged, but the layout is still redone.
	/// </summary>
	public void ChangeSprites(string backgroundSpriteName, string textSpriteName, Vector3 rotPoint)
	{
		if(m_backgroundSprite != null && backgroundSpriteName != null)
		{
			m_backgroundSprite.SetSprite(backgroundSpriteName);
		}
		
		if(m_textSprite != null && textSpriteName != null)
		{
			m_textSprite.SetSprite(textSpriteName);
		}
		
		AlignAndScaleText(rotPoint);
	}
	
	// Want to scale the wedge width.  Not the length (so text is no longer readable)
	// In the prefab we've already set Z, and base Y, now we just alignt width to center, and X with rotation point
	private void AlignAndScaleText(Vector3 rotPoint)
	{
		// SetPegs must have run first, since the peg loop below reads m_vPegs.
		if(m_textSprite != null && m_backgroundSprite != null)
		{
			//rescale sprites to wheel height
			float scaleFactor = m_wedgeHeight/m_backgroundSprite.GetBounds().size.y;
			
			// Uniform scale so the background is exactly m_wedgeHeight tall; a 160-unit sprite
			// with a height of 320 gets factor 2. The bounds below are read after this, so they
			// reflect the new size.
			m_backgroundSprite.scale = new Vector3(scaleFactor, scaleFactor, 1);
			
			//align background horizontal to our pivot point and vertical to our wedge height
			m_backgroundSprite.transform.SetPosX(rotPoint.x);
			// Offsetting by half the scaled height puts the background's bottom edge on the pivot.
			m_backgroundSprite.transform.SetPosY(m_backgroundSprite.GetBounds().extents.y + rotPoint.y);
            m_backgroundSprite.transform.SetPosZ(m_zOrder);

            //rescale the text in size to match the background
			//and align it to the pivot point on x, and the vertical center in the wedge
			m_textSprite.scale = new Vector3(scaleFactor, scaleFactor, 1f);
			
			// Leftover height, split evenly above and below the text to center it in the wedge.
			float emptySpace = m_backgroundSprite.GetBounds().size.y - m_textSprite.GetBounds().size.y;
			
			m_textSprite.transform.SetPosX(rotPoint.x);
			m_textSprite.transform.SetPosY(m_textSprite.GetBounds().extents.y + rotPoint.y + emptySpace/2);
			// Slightly lower z than the background so the two never share a depth.
			m_textSprite.transform.SetPosZ(m_zOrder - .1f);

            //now rotate the pegs, which are children of this object.
            float angleStart = (((float)m_iNumPegs * m_fDegreesPerSegment)/2.0f) + 90;

            // Pegs start at half the wedge plus 90 degrees and step back one segment each; 4 pegs
            // at 15 degrees sit at 120, 105, 90 and 75.
            float pegRadius = m_wedgeHeight;

            for (int i = 0; i < m_vPegs.Count; i++)
            {
                tk2dSprite peg = m_vPegs[i];

                // Cleared first so the per-axis setters below don't keep a stale position.
                peg.transform.position = new Vector3(0, 0, 0);
                peg.scale = new Vector3(m_pegScale, m_pegScale, 1);

                //place the peg on the arc around the background
                peg.transform.SetPosX(m_backgroundSprite.transform.position.x + Mathf.Cos(angleStart * Mathf.Deg2Rad) * pegRadius);
                peg.transform.SetPosY(m_backgroundSprite.transform.position.y + Mathf.Sin(angleStart * Mathf.Deg2Rad) * pegRadius - pegRadius / 2.0f + m_fPegYOffset);
                peg.transform.SetPosZ(-25);

                angleStart -= m_fDegreesPerSegment;
            }
		}
	}

    private tk2dSprite GetTK2DSprite(GameObject obj)
    {
        if (obj != null)
        {
            return obj.GetComponent<tk2dSprite>();
        }

        return null;
    }

    private void ResetPegs()
    {
        if (m_vPegs != null)
        {
            // The serialized peg is taken out before the loop so it survives and only clones are
            // destroyed. Destroy is deferred, so the clones are detached from this transform
            // first.
            m_vPegs.Remove(m_peg);

            foreach (tk2dSprite sprite in m_vPegs)
            {
                sprite.transform.parent = null;
                sprite.enabled = false;
                Destroy(sprite.gameObject);
            }

            m_vPegs.Clear();
            m_vPegs = null;
        }

        m_vPegs = new List<tk2dSprite>();
        //first one will be the one attached
        m_vPegs.Add(m_peg);
    }
}
