/*
 * Shows an interaction prompt and flags the SallyFace found at Awake as in reach while any
 * collider carrying a Player component is inside this trigger. It clears both when that collider
 * leaves.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	public GameObject interactText;
	private Player _playerCharacter;
	
	private void Awake()
	{
		_playerCharacter = FindFirstObjectByType<SallyFace>();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.GetComponent<Player>() != null)
		{
			_playerCharacter.onItemRadius = true;
			interactText.SetActive(true);
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.GetComponent<Player>() != null)
		{
			_playerCharacter.onItemRadius = false;
			interactText.SetActive(false);
		}
	}
}
