/*
 * Springs a clipped scroll view so that a given content position sits at the panel's leading edge.
 * Init must run first, because it caches the panel, the scroll axis and half the clip size as the
 * starting bound.
 */
using UnityEngine;

[System.Serializable]
public class CScrollFocus
{
	public UIScrollView m_ScrollView;
	
	private UIPanel	m_Panel;
	private float	m_InitBound;
	private bool	m_bHorizontal;
	
	public void	Init()
	{
		m_Panel	= m_ScrollView.GetComponent<UIPanel>();
		
		Vector4	ClipRegion	= m_Panel.baseClipRegion;
		Vector2	Size		= new Vector2( ClipRegion.z, ClipRegion.w );
		
		if( UIScrollView.Movement.Horizontal == m_ScrollView.movement )
		{
			m_bHorizontal = true;
			// For a 400-wide horizontal clip this gives -200, and 300-high vertical gives 150.
			m_InitBound = -Size.x * 0.5f;
		}
		else
		{
			m_bHorizontal = false;
			m_InitBound = Size.y * 0.5f;
		}
	}
	
	public void	SetFocus( float position )
	{
		Vector3	DeltaPosition = new Vector3();
		
		Vector4 FinalClipRegion	= m_Panel.finalClipRegion;
		float	Bound			= 0;
		if( m_bHorizontal )
		{
			Bound = FinalClipRegion.z;
			float	PanelPosition	= m_InitBound + position;
			float	MinLimit		= m_InitBound + FinalClipRegion.z * 0.5f;
			// With width 400, SetFocus(300) gives 100 against a limit of 0, so the view never
			// scrolls before the start.
			PanelPosition = Mathf.Max( PanelPosition, MinLimit );
			
			DeltaPosition.x = PanelPosition - FinalClipRegion.x;
		}
		else
		{
			Bound			= FinalClipRegion.w;
			float	PanelPosition	= m_InitBound - position;
			float	MinLimit		= m_InitBound - FinalClipRegion.w * 0.5f;
			PanelPosition = Mathf.Min( PanelPosition, MinLimit );
			
			DeltaPosition.y = PanelPosition - FinalClipRegion.y;
		}
		
		// The panel moves opposite to the clip-centre offset, with spring strength 8.
		SpringPanel.Begin(m_Panel.cachedGameObject, m_Panel.cachedTransform.localPosition - DeltaPosition, 8);
	}
}
