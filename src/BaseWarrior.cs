/*
 * Unity component holding a warrior's inspector-set stats, side, bow and audio clips; its only
 * behavior, Damage, records an incoming hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseWarrior : MonoBehaviour 
{
	[SerializeField] public float speed = 5f;
	[SerializeField] public EWarriorFightType warriorFightType;
	protected Animation anim;
	protected CharacterController m_CharacterController;
	protected List<string> listAnimName = new List<string> ();
	protected string previousAttackAnimName;
	protected float damage;
	protected string deadAnimName;

	protected string runAnimName;
	protected int firstAttackIndex;
	protected int endAttackIndex;
	protected int firstDeadIndex;
	protected int endDeadIndex;
	[SerializeField] public float energy = 100f;
	/// <summary>
	/// Bow passes this value to Damage on the warrior its arrow strikes.
	/// </summary>
	[SerializeField] public float hit = 1f;
	protected float fightDistance = 2f;
	protected bool isFireArrow;
	[SerializeField] public Bow bow;
	/// <summary>
	/// Bow compares this field to skip warriors on its owner's side.
	/// </summary>
	[SerializeField] public EWarriorType warriorType;

	protected AudioSource audioSource;
	[SerializeField] public AudioClip fightClip;
	[SerializeField] public AudioClip deadClip;

	[SerializeField] public CanvasUI canvasUI;


	void Start () 
	{
		
	}
	

	void Update () 
	{
		
	}

	internal void Damage(float damage) {
		if (warriorFightType == EWarriorFightType.Archer) 
		{
			// Archers take triple damage, so a hit of 1 is stored as 3.
			damage *= 3;
		}
		// Overwrites rather than accumulates, so only the latest hit is kept.
		this.damage = damage;
		
	}
} 
