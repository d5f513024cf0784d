using UnityEngine;

/// <summary>
/// A trigger volume that hands its enter and exit on to whoever listens, with the object that came in or
/// went out.
/// </summary>
public class TriggerProxy : MonoBehaviour
{
	public delegate void TriggerEvent( TriggerProxy proxy, GameObject other );
	
	public event TriggerEvent onEnter;
	public event TriggerEvent onExit;
	
	void OnTriggerEnter( Collider other )
	{
		if( onEnter != null ) onEnter( this, other.gameObject );
	}
	
	void OnTriggerExit( Collider other )
	{
		if( onExit != null ) onExit( this, other.gameObject );
	}
}
