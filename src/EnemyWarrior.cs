using UnityEngine;

/// <summary>
/// Result of a nearest-player search; Warrior_ is null when none is found, and Update then marches
/// on the gate.
/// </summary>
public class TargetWarrior
{
    public Warrior Warrior_ { get; set; }
    public float Distance { get; set; }
}

/// <summary>
/// The enemy soldier, the mirror of Warrior: it turns toward the nearest player unit and walks
/// until within fightDistance, then attacks. Where there is no unit, or the gate is nearer, it
/// marches on the gate, and each attack there lowers the castle.
/// </summary>
public class EnemyWarrior : BaseWarrior
{
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        anim = GetComponent<Animation>();

        m_CharacterController = GetComponent<CharacterController>();

        // The clip indices are Warrior's.
        foreach (AnimationState item in anim)
        {
            listAnimName.Add(item.name);
        }

        if (warriorFightType == EWarriorFightType.Archer)
        {
            runAnimName = listAnimName[2];
            firstAttackIndex = 5;
            endAttackIndex = 5;

            firstDeadIndex = 7;
            endDeadIndex = 8;

            fightDistance = 15f;
        }
        else
        {
            runAnimName = listAnimName[3];
            firstAttackIndex = 6;
            endAttackIndex = 7;

            firstDeadIndex = 9;
            endDeadIndex = 10;
        }
    }

    void Update()
    {
        if (canvasUI.IsPause)
        {
            return;
        }

        if (m_CharacterController.enabled && !m_CharacterController.isGrounded)
        {
            m_CharacterController.Move(Physics.gravity * 3f * Time.deltaTime);
        }

        // The death branch runs on one frame only, as in Warrior.
        if (energy <= 0)
        {
            return;
        }

        if (damage > 0)
        {
            energy -= damage;
            damage = 0;
        }

        if (energy <= 0)
        {
            if (deadAnimName == null)
            {
                deadAnimName = listAnimName[UnityEngine.Random.Range(firstDeadIndex, endDeadIndex + 1)];
            }

            anim.Play(deadAnimName);

            canvasUI.RemoveWarrior(this);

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

        // The nearest player unit, or the gate where that is nearer or there is none. Both are
        // taken at this soldier's height, so LookRotation only turns it horizontally.
        TargetWarrior target = canvasUI.FindWarrior(this);
        Gate gate = canvasUI.GetGate();
        Vector3 gatePos = new Vector3(gate.transform.position.x, transform.position.y, gate.transform.position.z);
        float gateDistance = Vector3.Distance(transform.position, gatePos);
        bool isGate = target.Warrior_ == null || gateDistance < target.Distance;

        Vector3 targetPos = gatePos;
        float distance = gateDistance;
        if (!isGate)
        {
            targetPos = new Vector3(target.Warrior_.transform.position.x, transform.position.y, target.Warrior_.transform.position.z);
            distance = target.Distance;
        }

        gameObject.transform.rotation = Quaternion.LookRotation(targetPos - transform.position);

        if (distance > fightDistance)
        {
            anim.Play(runAnimName);
            m_CharacterController.Move(transform.forward * Time.deltaTime * speed);
        }
        else if (!anim.IsPlaying(previousAttackAnimName))
        {
            previousAttackAnimName = listAnimName[UnityEngine.Random.Range(firstAttackIndex, endAttackIndex + 1)];

            anim.Play(previousAttackAnimName);

            if (isGate)
            {
                canvasUI.DamageCastle(hit);
            }
            else if (warriorFightType != EWarriorFightType.Archer)
            {
                if (fightClip != null && canvasUI.GetSwordTime(this) < 3 && !audioSource.isPlaying)
                {
                    audioSource.clip = fightClip;
                    audioSource.Play();

                    canvasUI.AddSwordTime(this);
                }

                target.Warrior_.Damage(hit);
            }
        }
        else if (!isGate && warriorFightType == EWarriorFightType.Archer)
        {
            // The arrow is released once the clip passes 0.6 s, one per attack.
            if (anim[previousAttackAnimName].time > 0.6)
            {
                if (!isFireArrow)
                {
                    if (fightClip != null && canvasUI.GetArrowTime(this) < 3 && !audioSource.isPlaying)
                    {
                        audioSource.clip = fightClip;
                        audioSource.Play();

                        canvasUI.AddArrowTime(this);
                    }

                    isFireArrow = true;
                    var arrow = Instantiate(bow, bow.transform.position,
                        Quaternion.LookRotation(target.Warrior_.transform.position - transform.position));

                    arrow.SetWarriorType(this);

                    // After this turn -right points at the target, as in Warrior.
                    arrow.transform.Rotate(arrow.transform.up, 90, Space.World);

                    arrow.gameObject.SetActive(true);

                    Rigidbody rid = arrow.GetComponentInChildren<Rigidbody>();
                    rid.velocity = -arrow.transform.right * 30;

                    UnityEngine.Object.Destroy(arrow.gameObject, 3);
                }
            }
            else
            {
                isFireArrow = false;
            }
        }
    }
}
