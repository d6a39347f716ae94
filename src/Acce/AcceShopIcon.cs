/*
 * Exposes the renderer assigned in the inspector through a read-only property.
 */
using UnityEngine;

public class AcceShopIcon : MonoBehaviour
{
	[SerializeField]
	Renderer acceRenderer;

	public Renderer GetRenderer
	{
		get
		{
			return acceRenderer;
		}
	}
}
