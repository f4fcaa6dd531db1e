/*
 * Settings panel with toggles for music, sound effects and vibration. On Start it hides itself and
 * sets each "closed" marker from the stored volume or vibration flag. Each button flips its marker
 * and writes the new state back, and the sound toggles also save.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SettingPanelController : MonoBehaviour
{

    [SerializeField] Button MusicBtn;
    [SerializeField] Button SFXBtn;
    [SerializeField] Button VibrateBtn;

    [SerializeField] GameObject MusicClose;
    [SerializeField] GameObject SFXClose;
    [SerializeField] GameObject VibrateClose;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);

        // A marker is shown only for a volume of exactly zero, so any nonzero saved volume reads
        // as on.
        MusicClose.SetActive(SoundManager.Instance.BackgroundMusicVolume == 0f);
        SFXClose.SetActive(SoundManager.Instance.EffectSoundVolume == 0);
        VibrateClose.SetActive(VibrateController.IsVibrateClose);

        MusicBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                MusicClose.SetActive(!MusicClose.activeSelf);
                // The marker's new state decides the volume: shown mutes to 0, and hidden sets 0.8
                // rather than any earlier value.
                SoundManager.Instance.BackgroundMusicVolume = MusicClose.activeSelf ? 0f : 0.8f;
                SoundManager.Instance.Save();
            })
            .AddTo(this);
        SFXBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                SFXClose.SetActive(!SFXClose.activeSelf);
                SoundManager.Instance.EffectSoundVolume = SFXClose.activeSelf ? 0 : 1;
                SoundManager.Instance.Save();
            })
            .AddTo(this);
        VibrateBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                VibrateClose.SetActive(!VibrateClose.activeSelf);
                VibrateController.IsVibrateClose = VibrateClose.activeSelf;
            })
            .AddTo(this);



    }

}
