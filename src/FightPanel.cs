/*
 * Shows a battle between the hero and one enemy unit, filling both stat panels from the unit's
 * enemy data and the global hero stats. SetFight then starts one of two coroutines. In quick mode
 * the panel only waits briefly. Otherwise it plays rounds that lower enemy.hp and apply hero
 * damage through ChangeHeroHp. Both end in CompleteFight, which hides the panel and passes the
 * unit and outer callback to the fight callback.
 */
using System.Collections;
using System.Collections.Generic;
using JalvaTia;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

	public class FightPanel : MonoBehaviour {

		/// <summary>
		/// When set, the panel applies no damage itself; it waits 0.1 s and completes.
		/// </summary>
		public bool QuickFlag = false;

        public float AttackInterval = 0.5f;//攻击间隔时间
        public float MaxAttackTime = 10f;//最大战斗时间
        public float MinAttackTime = 1f;//最小战斗时间
        public float AttackSoundInterval;//战斗声音刷新时间

        public Image ImageHero;
		public TextMeshProUGUI HeroHp;
		public TextMeshProUGUI HeroAttack;
		public TextMeshProUGUI HeroDefnese;

		public Image ImageEnemy;
		public TextMeshProUGUI EnemyName;
		public TextMeshProUGUI EnemyHp;
		public TextMeshProUGUI EnemyAttack;
		public TextMeshProUGUI EnemyDefnese;
		public GameObject Boss;
        public GameObject FirstAttack;
		private Coroutine CoroutineSound;
		private FightCallBack _fightCallBack = null;
		private CallBackFunction _callBackFunction = null;
		private UUnit _unit;

		private IEnemy enemy;

		// Use this for initialization
		void Start () {
			// Starts hidden until SetFight is called.
			gameObject.SetActive(false);
		}

		public void SetFight(UUnit unit,FightCallBack fightCallBack,CallBackFunction callBackFunction)
		{
			gameObject.SetActive(true);
            _unit = unit;
			_fightCallBack = fightCallBack;
			_callBackFunction = callBackFunction;
			// unit.iData must be an IEnemy, or the cast throws.
			enemy = (IEnemy)unit.iData;
            // A non-empty thumbnail key takes priority over the enemy's own sprite.
            if (enemy.thumbnail == null || enemy.thumbnail == string.Empty)
            {
                ImageEnemy.sprite = enemy.GetSprite();
            }
            else
            {
                Debug.Log("enemy.thumbnail " + enemy.thumbnail);
                ImageEnemy.sprite = GlobalManager.DefaultCenter.GetSprite(enemy.thumbnail, false);
                if(ImageEnemy.sprite == null)
                {
                    Debug.Log("ImageEnemy.sprite == null");
                }
            }
            
            EnemyName.text = enemy.ShowName;
			EnemyHp.text = enemy.hp.ToString();
			EnemyAttack.text = enemy.attack.ToString();
			EnemyDefnese.text = enemy.defense.ToString();

            // A flag of exactly 1 shows the badge; any other value hides it.
            if(enemy.first == 1)
            {
                FirstAttack.SetActive(true);
            }
            else
            {
                FirstAttack.SetActive(false);
            }

            if (enemy.boss == 1)
            {
                Boss.SetActive(true);
            }
            else
            {
                Boss.SetActive(false);
            }

            ImageHero.sprite = IGameManager.DefaultCenter.uHero.GetFightSprite();
			int Hp = GlobalManager.DefaultCenter.GetHeroHp();
			int Attack = GlobalManager.DefaultCenter.GetAttack();
			int Defense = GlobalManager.DefaultCenter.GetDefense();

			HeroHp.text = Hp.ToString();
			HeroAttack.text = Attack.ToString();
			HeroDefnese.text = Defense.ToString();
			if(QuickFlag)
			{
				StartCoroutine(QuickFighting());
			}
			else
			{
				StartCoroutine(Fighting());
			}
		}

		IEnumerator QuickFighting()
		{
			yield return new WaitForSeconds(0.1f);
			CompleteFight();
		}

		IEnumerator Fighting()
		{
			// Damage per round is fixed once from current stats before the loop.
			yield return new WaitForSeconds(0.5f);
            int DoubleAttack = 1;
            if(enemy.toolsDoubleHarm != Tools.none)
            {
                int toolCount = GlobalManager.DefaultCenter.HasTools(enemy.toolsDoubleHarm);
                // Any count other than -1000 for the enemy's tools type doubles the hero's attack
                // for this fight.
                if(toolCount != -1000)
                {
                    DoubleAttack = 2;
                }
            }

            int dHeroHp = GlobalManager.DefaultCenter.GetHeroHp();//累加计算
			int dHeroAttack = GlobalManager.DefaultCenter.GetAttack()* DoubleAttack - enemy.defense;
			// Enemy damage is clamped at 0 so a high hero defense never heals the hero.
			int dEnemyAttack = enemy.attack - GlobalManager.DefaultCenter.GetDefense();
			if(dEnemyAttack <= 0)
			{
				dEnemyAttack =0;
			}
            //计算,多少次可以打赢
            int AttackCount = IGameManager.DefaultCenter.GetUpInt(enemy.hp * 1.0f / dHeroAttack);
            
            //进行间隔计算，当间隔最小的时候，进行加速
            float _AttackInterval = AttackInterval;
            // Caps total playback length. Example with defaults: an AttackCount of 30 gives 15 s,
            // at least MaxAttackTime 10, so the interval becomes 10/30 ≈ 0.33 s; an AttackCount of
            // 8 gives 4 s and keeps 0.5 s.
            float AttackTime = _AttackInterval * AttackCount;
            if (AttackTime >= MaxAttackTime)
            {
                _AttackInterval = MaxAttackTime / AttackCount;
            }
            // From here AttackTime only sums waited time for the log below.
            AttackTime = 0;
            while (true)
			{
                AudioManager.SharedInstance.PlaySound("sound_fight", 1f, 1f, false);
                // When the enemy strikes first, the hero takes damage every round, including the
                // killing round. Example: 100 hp at 30 per hit takes 4 rounds, so 4 hits against
                // the hero.
                if (enemy.first == 1)
				{
					dHeroHp = dHeroHp - dEnemyAttack;
					enemy.hp = enemy.hp - dHeroAttack;
					GlobalManager.DefaultCenter.ChangeHeroHp(-dEnemyAttack);

                }
				else
				{
					// When the hero strikes first, the enemy hits back only if it survived, so the
					// same 100-hp fight costs the hero 3 hits.
					enemy.hp = enemy.hp - dHeroAttack;
					if(enemy.hp > 0)
					{
						dHeroHp = dHeroHp - dEnemyAttack;
						GlobalManager.DefaultCenter.ChangeHeroHp(-dEnemyAttack);
                    }
				}

				// Clamped so the label never shows a negative value.
				if(enemy.hp <= 0)
				{
					enemy.hp = 0;
				}
				
				EnemyHp.text = enemy.hp.ToString();
				// dHeroHp is a local tally for the label; the global HP is changed separately each
				// round.
				HeroHp.text = dHeroHp.ToString();
            
                if (enemy.hp <= 0)
				{
					break;
				}
				yield return new WaitForSeconds(_AttackInterval);
                AttackTime += _AttackInterval;
            }
            Debug.Log("AttackTime:" + AttackTime);

			// Uses the unscaled AttackInterval, not the shortened one, for the pause before
			// completion.
			yield return new WaitForSeconds(AttackInterval);
			CompleteFight();
		}

		IEnumerator FightSound()
		{

			yield return new WaitForSeconds(AttackSoundInterval);

		}


		private void CompleteFight()
		{
			gameObject.SetActive(false);
			// _fightCallBack must be set, since it is invoked without a null check.
			_fightCallBack(_unit,_callBackFunction);
		}
    }
