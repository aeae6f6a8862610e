/*
 * Each frame, copies the Player's static score, level, lives, scroll count and power into the UI.
 * A text is rewritten only when its value has changed. An extra life is awarded when the score
 * reaches the next threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : MonoBehaviour
{
	private int beforescore;
	private int beforelevel;
	private int beforeleft;
	private int beforescroll;
	public SEPlayer sePlayer;
	public Text scoreText;
	public Text levelText;
	public Text leftText;
	public Text gameOverText;
	public Text scrollText;
	public Slider powerSlider;
	private void Start()
	{
		// Starting at -1 makes the first Update write each text, as long as its value differs from
		// -1.
		this.beforescore = -1;
		this.beforelevel = -1;
		this.beforeleft = -1;
		this.beforescroll = -1;
		this.gameOverText.enabled = false;
	}

	private void Update()
	{
		if (Player.score > 99999999)
		{
			Player.score = 99999999;
		}
		if (this.beforescore != Player.score)
		{
			// The 99999999 cap keeps the score within eight digits. For example, 1234 shows as
			// 00001234.
			this.scoreText.text = string.Format("{0,8:D8}", Player.score);
			this.beforescore = Player.score;
			// At most one extend is awarded per score change, and lives are capped at 99.
			if (Player.score >= Player.nextExtend)
			{
				this.sePlayer.Play(1);
				Player.left++;
				if (Player.left > 99)
				{
					Player.left = 99;
				}
				Player.nextExtend += Player.extendInterval;
			}
		}
		if (this.beforelevel != Player.level)
		{
			this.levelText.text = string.Format("{0,1:D1}", Player.level);
			this.beforelevel = Player.level;
		}
		if (this.beforeleft != Player.left)
		{
			this.leftText.text = string.Format("{0,2:D2}", Player.left);
			this.beforeleft = Player.left;
		}
		if (this.beforescroll != Player.scroll)
		{
			this.scrollText.text = string.Format("{0,2:D2}", Player.scroll);
			this.beforescroll = Player.scroll;
		}
		// For example, a power of 50 sets the slider to 0.5.
		this.powerSlider.value = Player.power / 100f;
	}
}
