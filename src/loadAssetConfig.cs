/*
 * The Start and Update methods are empty, so this component does nothing at runtime.
 */
using UnityEngine;

public class loadAssetConfig : MonoBehaviour
{
	void Start ()
	{
	
	}
	

	void Update ()
	{
	
	}
}
