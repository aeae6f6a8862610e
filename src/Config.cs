/*
 * Options screen that binds two sliders to Player's static volume values and applies them to the
 * music and effect sources. It keeps a UI element selected so keyboard or pad navigation keeps
 * working. On exit it writes both volumes to an ini file under the user's Documents folder through
 * the Win32 profile API, then sets a flag on Title and loads that scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;
using System.Text;

public class Config : MonoBehaviour
{
    public Slider bgmSlider;
    public Slider seSlider;
    public AudioSource bgmSource;
    public AudioSource seSource;
    public AudioClip[] seClips;
    public GameObject firstButton;

    // Start is called before the first frame update
    void Start()
    {
        // Sliders start from the stored static volumes.
        bgmSlider.value = Player.bgmVolume;
        seSlider.value = Player.seVolume;
        EventSystem.current.SetSelectedGameObject(firstButton);
    }

    // Update is called once per frame
    void Update()
    {
        // If selection is lost, it goes back to firstButton so navigation keeps working.
        if (EventSystem.current.currentSelectedGameObject == null)
            EventSystem.current.SetSelectedGameObject(firstButton);
    }

    public void BgmChange()
    {
        Player.bgmVolume = bgmSlider.value;
        bgmSource.volume = bgmSlider.value;
    }

    public void SeChange()
    {
        // No preview sound plays when the slider already matches the stored volume.
        if (Player.seVolume == seSlider.value)
            return;

        Player.seVolume = seSlider.value;
        seSource.volume = seSlider.value;

        // Plays a random clip at the new volume as an audible preview.
        seSource.PlayOneShot(seClips[Random.Range(0, seClips.Length)]);
    }

    public void Exit()
    {
        // iniファイル保存
        string iniFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/evmera/shinobu.ini";
        // Both keys go in the ShinobuChan section, written as the floats' ToString text.
        WritePrivateProfileString("ShinobuChan", "BGM", Player.bgmVolume.ToString(), iniFilePath);
        WritePrivateProfileString("ShinobuChan", "SE", Player.seVolume.ToString(), iniFilePath);

        // Set before the scene load so Title can read it on startup.
        Title.beforeConfigFlag = true;
        SceneManager.LoadScene("Title");
    }

    [DllImport("kernel32.dll")]
    private static extern int GetPrivateProfileString(
         string lpApplicationName,
         string lpKeyName,
         string lpDefault,
         StringBuilder lpReturnedstring,
         int nSize,
         string lpFileName);

    /// <summary>
    /// Win32 call that writes one key=value into a section of an ini file.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern int WritePrivateProfileString(
         string lpApplicationName,
         string lpKeyName,
         string lpstring,
         string lpFileName);
}
