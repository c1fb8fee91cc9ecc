/*
 * Drives a character toward the tent and then through a timed fight. While 7 or more units away it
 * faces the tent, plays the third animation and walks at 5 units per second. Once closer, it plays
 * the fourth animation and records when the fight began. After 4 seconds it calls
 * canvasUI.MageWaterFall, hides its camera, schedules its own destruction in 10 seconds and from
 * then on plays only the first animation.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MageWarrior : MonoBehaviour {
    private Animation anim;
    private CharacterController m_CharacterController;
    [SerializeField]
    public CanvasUI canvasUI;
    [SerializeField]
    public GameObject tent;
    [SerializeField]
    public Camera camera;

    private AudioSource audioSource;
    private DateTime? fightTime;

    List<string> listAnimName = new List<string>();

    private bool isBrock = false;


	void Start () {
        this.audioSource = this.GetComponent<AudioSource>(); //聲音
        anim = GetComponent<Animation>(); //動畫
        m_CharacterController = GetComponent<CharacterController>(); // 控制器

        // Names follow the Animation component's state order. Update indexes 0, 2 and 3, so at
        // least four clips are needed.
        foreach (AnimationState state in anim)
        {
            listAnimName.Add(state.name);
        }
    }

	
	void Update () {
        if (this.isBrock) {
            anim.Play(listAnimName[0]);
            return;
        }
        float distance = Vector3.Distance(transform.position, tent.transform.position);
        if (distance >= 7)
        {
            anim.Play(listAnimName[2]);
            var v3 = tent.transform.position - transform.position;
            gameObject.transform.rotation = Quaternion.LookRotation(v3);
            m_CharacterController.Move(transform.forward * Time.deltaTime * 5);
        }
        else
        {
            if (!this.fightTime.HasValue)
            {
                this.fightTime = DateTime.Now;
            }
            else
            {
                //打4秒之後遇到水壩
                if ((DateTime.Now - this.fightTime.Value).TotalSeconds >= 4)
                {
                    this.isBrock = true;
                    canvasUI.MageWaterFall();
                    camera.gameObject.SetActive(false);
                    Destroy(gameObject, 10f);
                    //遇到水壩 劇情
                }
            }

            anim.Play(listAnimName[3]);
        }

    }
}
