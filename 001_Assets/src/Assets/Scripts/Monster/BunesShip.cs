/*
 * Scales a BunesShip's stats to a level from the shared enemy config entry whose type matches its
 * own.
 */
using UnityEngine;


[System.Serializable]
public class BunesShip : Enemy
{
	public override void LevelUp ( float _level ) 
	{
		base.LevelUp(_level);
		
		ConfigHelper helper = ConfigHelper.Instance();
		
		EnemyConfigData data = null;
		
		for(int i = 0; i < helper.enemyConfig.config.Length; ++i)
		{
			if(type == helper.enemyConfig.config[i].type)
			{
				data = helper.enemyConfig.config[i];
				break;
			}
		}
		
		// If no entry matches, only the base LevelUp changes apply.
		if(data == null) return;
		
		float baseHP = data.baseHP;
		float baseHitHurt = data.baseHitHurt;
		float baseSpeed = data.baseSpeed;
		float baseDamage = data.baseDamage;
		float growHP = data.growHP;
		float growHitHurt = data.growHitHurt;
		float growSpeed = data.growSpeed;
		float growDamage = data.growSpeed;
		coins = data.coins;
		score = data.score;
		
		// Each stat grows linearly: base 100 with growHP 0.1 at level 5 gives 100 × 1.5 = 150.
		maxHP = baseHP * (1 + _level * growHP);
		originSpeed = baseSpeed * (1 + _level * growSpeed);
		hitHurt = baseHitHurt * (1 + _level * growHitHurt);
	}
}
