/*
 * Runs the title screen: reads BGM volume, SE volume and high score from an INI file under
 * Documents, shows the score, and cycles three character models. On Play or Quit it plays a sound
 * and fades a black image in over one second, then loads the Game scene or exits; Config switches
 * scenes at once.
 */
using UnityEngine;
using System.Collections;

using System.Runtime.InteropServices;
using System;
using System.Text;
using DG.Tweening;

public class Title : MonoBehaviour {

	public GameObject firstButton;
	public GameObject plPupEffectPfb;
	public GameObject starPfb;

	public GameObject fadeImage;

	public GameObject[] syuriken;

	public UnityEngine.UI.Text HiScore;

	public GameObject[] shinobu;
	int lv;

	bool fading;

	float tm;

	/// <summary>
	/// When set, the next Start skips reading the INI once and clears the flag, keeping the values
	/// already in Player.
	/// </summary>
	public static bool beforeConfigFlag = false;
	
	[DllImport( "kernel32.dll" )]
	private static extern int GetPrivateProfileString( string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedstring, int nSize, string lpFileName );

	[DllImport( "kernel32.dll" )]
	private static extern int WritePrivateProfileString( string lpApplicationName, string lpKeyName, string lpstring, string lpFileName );


	void Start () {
		if ( !beforeConfigFlag ) {
			GetIni();
		}
		else {
			beforeConfigFlag = false;
		}

		// Pads to eight digits, so 1234 shows as 00001234.
		HiScore.text = string.Format("{0,8:D8}", Player.hiscore);
		Time.timeScale = 1;
		tm = 0;
		fading = false;
		shinobu[0].SetActive(true);
		shinobu[1].SetActive(false);
		shinobu[2].SetActive(false);
		lv = 0;
		StartCoroutine( "CharaChanger" );
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstButton);

	}

	IEnumerator CharaChanger()
	{
		while( true ) {
			// Each cycle lasts 6.5 seconds. The effect appears at shinobu[0]'s position, and half
			// a second later the next model shows, in the order 0, 1, 2, 0.
			yield return new WaitForSeconds(6f);
			DestroyObject( Instantiate( plPupEffectPfb, shinobu[0].transform.position, Quaternion.identity), 3f );
			yield return new WaitForSeconds(0.5f);
			
			shinobu[lv].SetActive(false);
			lv ++;
			if ( lv == 3 ) {
				lv = 0;
			}
			shinobu[lv].SetActive(true);
		}
	}

	private void GetIni()
	{
		StringBuilder stbu = new StringBuilder();
		// Capacity is passed as the buffer size, so longer values are cut to fit.
		stbu.Capacity = 256;
		string INIFilePath = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/evmera";

		if ( ! System.IO.Directory.Exists(INIFilePath) ) {
			System.IO.Directory.CreateDirectory(INIFilePath);
		}

		INIFilePath += "/shinobu.ini";

		// Missing keys fall back to 1, 1 and 0, which parse whatever the decimal separator. Text
		// that does not parse makes Parse throw, which stops Start before the score is shown.
		GetPrivateProfileString( "ShinobuChan", "BGM", "1", stbu, stbu.Capacity, INIFilePath);
		Player.bgmVolume = float.Parse(stbu.ToString());

		stbu = new StringBuilder();
		stbu.Capacity = 256;
		GetPrivateProfileString( "ShinobuChan", "SE", "1", stbu, stbu.Capacity, INIFilePath);
		Player.seVolume = float.Parse(stbu.ToString());

		stbu = new StringBuilder();
		stbu.Capacity = 256;
		GetPrivateProfileString( "ShinobuChan", "HISCORE", "0", stbu, stbu.Capacity, INIFilePath);
		Player.hiscore = int.Parse(stbu.ToString());

	}

	// Update is called once per frame
	void Update ()
	{
		tm += Time.deltaTime;

		syuriken[0].transform.rotation = Quaternion.Euler(0, 0, tm * 40 );
		syuriken[1].transform.rotation = Quaternion.Euler(0, 0, tm * 40 );

		// If a mouse click clears the selection, the first button is selected again so keyboard or
		// pad navigation keeps working.
		if ( UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null ) {
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstButton);
		}
	}

	public void Play()
	{
		// fading blocks repeated presses during the one-second fade.
		if ( fading ) return;
		GetComponent<AudioSource>().volume = Player.seVolume;
		GetComponent<AudioSource>().Play();
		fading = true;
		fadeImage.GetComponent<UnityEngine.UI.Image>().DOColor( new Color(0,0,0,1), 1f ).OnComplete( ()=> {
			UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
		});
	}
	
	public void Quit()
	{
		if ( fading ) return;
		GetComponent<AudioSource>().volume = Player.seVolume;
		GetComponent<AudioSource>().Play();
		fading = true;
		fadeImage.GetComponent<UnityEngine.UI.Image>().DOColor( new Color(0,0,0,1), 1f ).OnComplete( ()=> {
			Application.Quit();
		});
	}

	public void Config()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Config");
	}
}
