using UnityEngine;

public class CSpawn : MonoBehaviour, ICollidable
{

	CGolem[] _myGolem;

	void Awake()
	{
		_myGolem = Resources.LoadAll<CGolem>("Player");
		// Offsets by half a unit on x and z to centre the character on the tile, with height fixed
		// at 0.
		Vector3 pos = new Vector3(this.transform.position.x + 0.5f, 0, this.transform.position.z + 0.5f);
		// Uses the first CGolem found under Resources/Player; the array must not be empty.
		Object.Instantiate(_myGolem[0].gameObject, pos, Quaternion.identity);
	}

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}
}
