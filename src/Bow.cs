/*
 * Projectile that, on trigger contact, damages an opposing warrior with its owner's hit and
 * destroys itself, or halts on terrain.
 */
using UnityEngine;

public class Bow : MonoBehaviour 
{
	private BaseWarrior baseWarrior;
	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

	/// <summary>
	/// Must be called before any trigger contact, since OnTriggerEnter reads the owner's type and
	/// hit.
	/// </summary>
	public void SetWarriorType(BaseWarrior baseWarrior){
		this.baseWarrior = baseWarrior;
	}

	private void OnTriggerEnter(Collider other ) 
	{
		 BaseWarrior warrior = other.gameObject.GetComponent<BaseWarrior>();
		if (warrior != null &&  warrior.warriorType != baseWarrior.warriorType ) 
		{

				warrior.Damage(baseWarrior.hit);
				Destroy(gameObject);
				
			
		}else{
			TerrainT t = other.gameObject.GetComponent<TerrainT>();
			if(t!= null){
				Rigidbody m_Rigidbody = GetComponentInChildren<Rigidbody>();
				m_Rigidbody.velocity = new Vector3(0,0,0);
			}
		}
		
	}
}
