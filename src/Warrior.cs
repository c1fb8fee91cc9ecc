/*
 * Drives one soldier each frame. Start caches the Animation component's state names in order and
 * picks run, attack and death indices into that list by fight type; Update then runs the fight
 * loop. Update holds during pause and during an optional pre-battle wait, applies pending damage,
 * and plays the death sequence once energy runs out. Otherwise it asks canvasUI for the nearest
 * enemy, turns toward it, then walks, idles or attacks. Melee attacks damage the target when an
 * attack animation starts; archers release one arrow per attack animation once it passes 0.6
 * seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// Result of canvasUI.FindEnemyWarrior: the chosen enemy, which is null when there is none, and its
/// distance, which Update compares with fightDistance.
/// </summary>
public class TargetEnemyWarrior
{
    public EnemyWarrior EnemyWarrior_ { get; set; }
    public float Distance { get; set; }
}

public class Warrior : BaseWarrior
{
    [SerializeField]
    public Camera mageCamera;

    [SerializeField]
    public AudioSource audioSourceMage;

    /// <summary>
    /// Set through SetOnGate; when true, Update idles instead of walking toward enemies that are
    /// out of range.
    /// </summary>
    public bool IsOnGate
    {
        get
        {
            return isOnGate;
        }
    }

    private bool isOnGate;
    private bool isOnTower;
    public bool IsOnTower
    {
        get
        {
            return isOnTower;
        }
    }

    // Use this for initialization
    void Start()
    {

        audioSource = GetComponent<AudioSource>();

        anim = GetComponent<Animation>();

        m_CharacterController = GetComponent<CharacterController>();

        // Animations are referenced by position in this list, so every index below depends on the
        // order of states in the Animation component.
        foreach (AnimationState item in anim)
        {
            listAnimName.Add(item.name);
        }

        // 궁수
        if (warriorFightType == EWarriorFightType.Archer)
        {
            runAnimName = listAnimName[2];
            firstAttackIndex = 5;
            endAttackIndex = 5;

            // Death index ranges are inclusive; Update adds one because Random.Range with ints
            // excludes its upper bound.
            firstDeadIndex = 7;
            endDeadIndex = 8;

            fightDistance = 15f;

            // isOnGate is only true here if SetOnGate(true) ran before Start.
            if (IsOnGate)
            {
                fightDistance = 30f;
            }
        }
        else
        {
            //大刀     
            runAnimName = listAnimName[3];

            // Melee picks between attack animations 6 and 7 at random; this branch leaves
            // fightDistance unchanged.
            firstAttackIndex = 6;
            endAttackIndex = 7; //  生成随机数区间

            firstDeadIndex = 9;
            endDeadIndex = 10;

        }

    }

    private DateTime? waitTime;

    /// <summary>
    /// When set, Update holds the warrior idle until more than 6 seconds plus canvasUI.PauseTime
    /// have passed since this moment.
    /// </summary>
    public DateTime? WaitTime { get => waitTime; set => waitTime = value; }

    // Update is called once per frame
    void Update()
    {
        if (canvasUI.IsPause)
        {
            // 结束
            return;
        }

        // Pulls an airborne controller down at three times gravity; this is skipped once the
        // controller is disabled on death.
        if (m_CharacterController.enabled && !m_CharacterController.isGrounded)
        {
            m_CharacterController.Move(Physics.gravity * 3f * Time.deltaTime);
        }

        if (WaitTime.HasValue)
        {
            anim.Play(listAnimName[0]);

            // 开始战斗
            var waited = DateTime.Now - WaitTime.Value;
            // Example: with PauseTime 2 the warrior stays idle until more than 8 seconds have
            // elapsed. It then starts the looping battle clip and clears the wait, so this block
            // is skipped from then on.
            if (waited.TotalSeconds > 6 + canvasUI.PauseTime)
            {
                if (audioSourceMage != null)
                {
                    audioSourceMage.clip = canvasUI.clipBattle;
                    audioSourceMage.loop = true;
                    audioSourceMage.Play();
                }

                this.WaitTime = null;
            }
            else
            {
                return;
            }
        }

        // Energy already at zero means the death sequence ran on an earlier frame, so a dead
        // warrior does nothing further.
        if (energy <= 0)
        {
            // 死亡后不执行任何操作

            return;
        }

        // Hits collect in damage between frames and are applied here once.
        if (damage > 0)
        {
            energy -= damage;
            damage = 0;
        }

        if (energy <= 0)
        {
            // 1.生命值为0，执行死亡
            if (deadAnimName == null)
            {
                // The death animation is drawn once and kept; for an archer, Range(7, 9) gives 7
                // or 8.
                deadAnimName = listAnimName[UnityEngine.Random.Range(firstDeadIndex, endDeadIndex + 1)];
            }

            anim.Play(deadAnimName);

            canvasUI.RemoveWarrior(this);

            // Zeroing and disabling the controller stops its collisions and the gravity step above
            // while the body stays for three seconds before destruction.
            m_CharacterController.radius = 0;
            m_CharacterController.height = 0;
            m_CharacterController.enabled = false;            

            UnityEngine.Object.Destroy(gameObject, 3f);

            if (deadClip != null)
            {
                audioSource.Stop();
                audioSource.clip = deadClip;
                audioSource.Play();
            }

            return;
        }

        // 2、寻找最近的Enemy并面向它
        TargetEnemyWarrior target = canvasUI.FindEnemyWarrior(this);
        // Enemy we’re following
        if (target.EnemyWarrior_ != null)
        {
            // The enemy's position is flattened to this warrior's height, so LookRotation turns it
            // only around the vertical axis.
            Vector3 enemyPos = new Vector3(target.EnemyWarrior_.transform.position.x,
                transform.position.y,
                target.EnemyWarrior_.transform.position.z
                );

            // 2.1.对准Enemy
            Vector3 relative = enemyPos - transform.position;
            gameObject.transform.rotation = Quaternion.LookRotation(relative);

            // 3.1.休闲
            bool isIdle1 = false;

            // 3.2.
            bool isWalk = false;
            // Off the gate the warrior walks until it is within fightDistance. On the gate it
            // never walks, and it idles when the enemy is beyond fightDistance or closer than 5.
            if (!IsOnGate)
            {
                isWalk = (target.Distance > fightDistance);
            }
            else
            {
                isIdle1 = (target.Distance > fightDistance) ||
                    (target.Distance < 5);
            }

            // 3.3.攻击

            if (isIdle1)
            {
                //休闲
                anim.Play(listAnimName[0]);
            }
            else if (isWalk)
            {
                // 3.2.1. 走路靠近Enemy
                anim.Play(runAnimName);
                // Moves along the facing set above at speed units per second.
                m_CharacterController.Move(transform.forward * Time.deltaTime * speed);
            }
            else if (!anim.IsPlaying(previousAttackAnimName))
            {
                // 3.3.1 未攻击情况
                previousAttackAnimName = listAnimName[UnityEngine.Random.Range(firstAttackIndex, endAttackIndex + 1)];

                // A new attack starts only after the previous attack animation has finished, so
                // melee damage below lands once per attack animation.
                anim.Play(previousAttackAnimName);

                if (warriorFightType == EWarriorFightType.Archer)
                {
                    // 3.3.1.1 远程攻击

                }
                else
                {
                    // 3.3.1.2 进战斗，执行攻击
                    if (fightClip != null && canvasUI.GetSwordTime(this) < 3 && !audioSource.isPlaying)
                    {
                        // The sword sound plays only if GetSwordTime returns less than 3 and
                        // nothing else is playing on this source.
                        audioSource.clip = fightClip;
                        audioSource.Play();

                        canvasUI.AddSwordTime(this);
                    }

                    // Melee damage is dealt at once when the attack animation starts, not at a
                    // point within it.
                    target.EnemyWarrior_.Damage(hit);
                }

            }
            else
            {
                // 3.3.2 正在攻击，执行攻击
                if (warriorFightType == EWarriorFightType.Archer)
                {
                    // 远程攻击

                    AnimationState anim_first = anim[previousAttackAnimName];

                    // Arrow release waits until the attack animation is past 0.6 seconds.
                    // isFireArrow latches so only one arrow is fired per play, and it resets once
                    // time is back at 0.6 or less on the next attack.
                    if (anim_first.time > 0.6)
                    {
                        if (!isFireArrow)
                        {
                            if (fightClip != null && canvasUI.GetArrowTime(this) < 3 && !audioSource.isPlaying)
                            {
                                audioSource.clip = fightClip;
                                audioSource.Play();

                                canvasUI.AddArrowTime(this);
                            }

                            // 发射箭枝
                            isFireArrow = true;
                            // The clone starts at the bow facing the enemy, then turns 90 degrees
                            // about its up axis; its velocity is then set along its negative right
                            // axis at 30 units per second.
                            var arrow = Instantiate(bow, bow.transform.position,
                                Quaternion.LookRotation(target.EnemyWarrior_.transform.position - transform.position)); // 朝向敌人

                            arrow.SetWarriorType(this);

                            arrow.transform.Rotate(arrow.transform.up, 90, Space.World);


                            arrow.gameObject.SetActive(true);

                            Rigidbody rid = arrow.GetComponentInChildren<Rigidbody>();
                            rid.velocity = -arrow.transform.right * 30;


                            UnityEngine.Object.Destroy(arrow.gameObject, 3); // 3秒后销毁
                        }
                    }
                    else
                    {
                        isFireArrow = false;
                    }
                }
            }
        }
        else
        {
            // With no enemy found, the warrior stands idle.
            anim.Play(listAnimName[0]);
        }

    }

    /// <summary>
    /// Passing true sets fightDistance to 30 for either fight type; passing false only clears the
    /// flag.
    /// </summary>
    internal void SetOnGate(bool isOnGate)
    {
        if (isOnGate)
        {
            fightDistance = 30f;
        }
        this.isOnGate = isOnGate;
    }

    /// <summary>
    /// Only stores the flag read through IsOnTower; Update does not consult it.
    /// </summary>
    internal void SetOnTower(bool isOnTower)
    {
        this.isOnTower = isOnTower;
    }
}
