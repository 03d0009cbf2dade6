using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One skill of the skill tree: the parent of its up and down buttons (ButtonSkills), with a lamp
/// per level that is lit while the skill has that level, and a running light blinked on a change.
/// The skill is named by its row (priority) and its targets, as SkillManager finds it.
/// </summary>
public class SkillBlock : ContainerComponent
{
	public SkillPriority Priority;
	public List<SkillTarget> Targets = new List<SkillTarget>();

	/// <summary>
	/// Lamps with a ButtonLampSkill; the lamp whose Index is below the skill level is lit.
	/// </summary>
	public GameObject LampPrefab;
	public Vector2[] LampPositions = new Vector2[0];

	/// <summary>
	/// Optional running light (LampBlock) blinked once along when the skill changes.
	/// </summary>
	public GameObject LampBlockPrefab;
	public Vector2 LampBlockPosition = Vector2.zero;

	private readonly List<ButtonLampSkill> _lamps = new List<ButtonLampSkill>();
	private Container _lampBlock;

	public override void Init_DontCallMeManually()
	{
	}

	public override void WakeUp_DontCallMeManually()
	{
		if (LampPrefab != null)
		{
			for (int i = 0; i < LampPositions.Length; i++)
			{
				Container lamp = ObjectPool.Get(LampPrefab);
				lamp.WakeUp(myTransform, LampPositions[i]);
				ButtonLampSkill lampSkill = lamp.myGameObject.GetComponent<ButtonLampSkill>();
				lampSkill.Index = i;
				_lamps.Add(lampSkill);
			}
		}

		if (LampBlockPrefab != null)
		{
			_lampBlock = ObjectPool.Get(LampBlockPrefab);
			_lampBlock.WakeUp(myTransform, LampBlockPosition);
		}

		UpdateLamps();
		EventManager.skillLevelChanged += UpdateLamps;
	}

	public override void Hibernate_DontCallMeManually()
	{
		EventManager.skillLevelChanged -= UpdateLamps;
		CancelInvoke("StopBlinking");

		foreach (ButtonLampSkill lamp in _lamps)
		{
			lamp.ReturnToPool();
		}
		_lamps.Clear();

		if (_lampBlock != null)
		{
			_lampBlock.ReturnToPool();
			_lampBlock = null;
		}
	}

	/// <summary>
	/// A copy of the skill with its current level, for SkillManager.IsAllowed.
	/// </summary>
	public Skill GetSkill()
	{
		return new Skill(
			GamePlay.SkillManager.GetSkillTitle(Priority, Targets),
			null,
			GamePlay.SkillManager.GetSkillLevel(Priority, Targets),
			GamePlay.SkillManager.GetSkillType(Priority, Targets),
			Priority,
			Targets,
			Const.skillCost);
	}

	/// <summary>
	/// Up spends a skill point on the next level, Down gives it back; SkillManager refuses what the
	/// tree does not allow.
	/// </summary>
	public void ChangeSkill(ButtonSkillType type)
	{
		if (type == ButtonSkillType.Up)
		{
			GamePlay.SkillManager.UpgradeSkill(Priority, Targets);
		}
		else
		{
			GamePlay.SkillManager.DegradeSkill(Priority, Targets);
		}
		UpdateLamps();
	}

	/// <summary>
	/// Runs the light along the block once.
	/// </summary>
	public void Blink()
	{
		if (_lampBlock == null) return;
		LampBlock lampBlock = _lampBlock.myGameObject.GetComponent<LampBlock>();
		CancelInvoke("StopBlinking");
		Invoke("StopBlinking", lampBlock.Blink(false));
	}

	private void StopBlinking()
	{
		if (_lampBlock != null)
		{
			_lampBlock.myGameObject.GetComponent<LampBlock>().StopBlinking();
		}
	}

	private void UpdateLamps()
	{
		int level = (int)GamePlay.SkillManager.GetSkillLevel(Priority, Targets);
		foreach (ButtonLampSkill lamp in _lamps)
		{
			lamp.State = lamp.Index < level ? ButtonState.Down : ButtonState.Up;
		}
	}
}
