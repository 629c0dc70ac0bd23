using UnityEngine;

public class CVillagerSpawn : MonoBehaviour, ICollidable
{
    private CVillager[] _myVillager;

    void Awake()
    {
        // The first CVillager under Resources "Villager" is spawned at y 0, offset 0.5 on x and z,
        // as this spawn's child. It throws if none is found.
        _myVillager = Resources.LoadAll<CVillager>("Villager");
        Vector3 _finalPosition = new Vector3(this.transform.position.x + 0.5f, 0, this.transform.position.z + 0.5f);
        Instantiate(_myVillager[0].gameObject, _finalPosition, Quaternion.identity).transform.SetParent(this.transform);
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
