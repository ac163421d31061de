/*
 * Holds one value, chosen in the inspector, naming the ground or one of four platforms.
 */
using UnityEngine;

public class ColliderSortingLayer : MonoBehaviour
{

	public layerName sortingLayer;

	public enum layerName
	{
		Grounds,
		Platform01,
		Platform02,
		Platform03,
		Platform04
	}
}
