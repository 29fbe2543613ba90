/*
 * Drives the opening scene. It creates any missing manager objects, plays a fade-based splash
 * sequence, and then animates the title logo before waiting for a tap. The Start coroutine runs
 * the splash: the full sequence on the first entry, and a shorter one once
 * SceneManager.instance.splashLoading is set. At the end it sets state to Step1. Update then steps
 * through Step1 to Step4 using the shared fActTime timer, resetting it to 0 between steps. In
 * Step4, a tap calls GameLogin. GameLogin either starts DataManager's loading coroutine or, once
 * data is loaded, loads or creates the save and moves to MainMenu.
 */
using UnityEngine;
using System.Collections;

public class Login : MonoBehaviour
{
    public SimpleSprite dragonfly;
    public PackedSprite baidu;
    public PackedSprite leaveLogo;
    public PackedSprite caution;
    public PackedSprite titleBG;
    public PackedSprite logo;
    public PackedSprite logo_white;
    public PackedSprite thunder;
    public PackedSprite bigThunder;
    public GameObject touchObject;
    public PackedSprite touch;
    public Camera loginCam;

    /// <summary>
    /// Manager prefabs that must exist in the scene. Each one is created only if no object with the
    /// same name is found.
    /// </summary>
    public GameObject[] Prefab_Manager_List;

    private enum State
    {
        None,
        Step1,
        Step2,
        Step3,
        Step4
    }
    /// <summary>
    /// Time within the current step. Each step resets it to 0 before moving on, and Step4 runs it
    /// down into negative values.
    /// </summary>
    private float fActTime;
    private State state = State.None;
    private float speedVal;
    /// <summary>
    /// Step1 shrinks the logo from initScale to wantedScale.
    /// </summary>
    private Vector3 initScale = new Vector3(2, 2, 1);
    private Vector3 wantedScale = new Vector3(0.8F, 0.8F, 1);

    // Use this for initialization
    // 게임이 실행되면 제일 처음 한번 호출 됩니다.
    //
    IEnumerator Start()
    {

        // iTween needs the fade overlay from CameraFadeAdd before any CameraFadeTo call.
        iTween.CameraFadeAdd();
        state = State.None;
        fActTime = 0f;
        logo.transform.localScale = initScale;

        // Null entries are skipped. Looking objects up by name keeps a return visit to this scene
        // from duplicating managers that still exist.
        foreach (GameObject obj in Prefab_Manager_List)
        {
            if (null == obj)
            {
                continue;
            }
            GameObject manager = GameObject.Find(obj.name);
            if (manager == null)
            {
                GameObject newObj = Instantiate(obj) as GameObject;
                // Unity adds "(Clone)" to instantiated names. Renaming the object lets a later
                // GameObject.Find(obj.name) find it.
                newObj.name = obj.name;
            }
        }

        // 게임에 첫 진입이면 등장 연출 출력.
        if (!SceneManager.instance.splashLoading)
        {

            // Each switch darkens to half over 0.3 s, swaps the visible sprite while the screen is
            // dimmed, and then fades back. The first entry waits 5.6 s in total.
            iTween.CameraFadeTo(0.5f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            iTween.CameraFadeTo(0f, 0.3f);
            loginCam.backgroundColor = Color.white;
            baidu.gameObject.SetActiveRecursively(true);
            dragonfly.gameObject.SetActiveRecursively(false);
            caution.gameObject.SetActiveRecursively(false);
            leaveLogo.gameObject.SetActiveRecursively(false);

            yield return new WaitForSeconds(1.5f);

            iTween.CameraFadeTo(0.5f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            iTween.CameraFadeTo(0f, 0.3f);
            baidu.gameObject.SetActiveRecursively(false);
            dragonfly.gameObject.SetActiveRecursively(true);
            caution.gameObject.SetActiveRecursively(false);
            leaveLogo.gameObject.SetActiveRecursively(false);

            yield return new WaitForSeconds(1.5f);

            iTween.CameraFadeTo(0.5f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            iTween.CameraFadeTo(0f, 0.3f);
            loginCam.backgroundColor = Color.black;
            baidu.gameObject.SetActiveRecursively(false);
            dragonfly.gameObject.SetActiveRecursively(false);
            caution.gameObject.SetActiveRecursively(true);
            leaveLogo.gameObject.SetActiveRecursively(false);

            yield return new WaitForSeconds(1.3f);

            iTween.CameraFadeTo(0.5f, 0.3f);
            yield return new WaitForSeconds(0.4f);
            iTween.CameraFadeTo(0f, 0.3f);

            // Setting this flag means later entries into this scene take the shorter branch.
            SceneManager.instance.splashLoading = true;
        }
        // 게임 내 한번이라도 진입 하였음.
        else
        {

            // The return-visit sequence shows only leaveLogo and waits 2.0 s in total.
            iTween.CameraFadeTo(0.5f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            iTween.CameraFadeTo(0f, 0.3f);
            loginCam.backgroundColor = Color.white;
            baidu.gameObject.SetActiveRecursively(false);
            dragonfly.gameObject.SetActiveRecursively(false);
            caution.gameObject.SetActiveRecursively(false);
            leaveLogo.gameObject.SetActiveRecursively(true);

            yield return new WaitForSeconds(1.3f);

            iTween.CameraFadeTo(0.5f, 0.3f);
            yield return new WaitForSeconds(0.4f);
            leaveLogo.gameObject.SetActiveRecursively(false);
            iTween.CameraFadeTo(0f, 0.3f);
        }


        // Both branches end here. The splash sprites are hidden, and the logo is shown at
        // initScale.
        SoundManager.instance.PlayBGM("splash");
        dragonfly.gameObject.SetActiveRecursively(false);
        caution.gameObject.SetActiveRecursively(false);
        if (!logo.gameObject.active)
        {
            logo.gameObject.SetActiveRecursively(true);
        }

        // Update does nothing until this point, so the title animation starts only after the
        // splash has finished.
        state = State.Step1;
    }


    // Update is called once per frame
    // 매프레임 호출 됩니다.
    void Update()
    {
        switch (state)
        {
            case State.None:
                break;
            case State.Step1:
                // The scale is 2 - 3t, so it reaches 0.8 at t = 0.4. For example, at t = 0.2 the
                // scale is 1.4. Anything below 0.8 is clamped to wantedScale.
                fActTime += Time.deltaTime;
                speedVal = fActTime * 3;
                if (logo.transform.localScale != wantedScale)
                {
                    if (logo.transform.localScale.x < 0.8f)
                    {
                        logo.transform.localScale = wantedScale;
                    }
                    else
                    {
                        logo.transform.localScale = new Vector3(2 - speedVal, 2 - speedVal, 1);
                    }
                }


                // After 0.4 s the scale snaps to its exact end value and the timer resets for
                // Step2.
                if (fActTime > 0.4f)
                {
                    fActTime = 0f;
                    state = State.Step2;
                    logo.transform.localScale = wantedScale;
                }
                break;

            case State.Step2:
                // The logo's alpha is 1 - 4t, so it fades out over 0.25 s. After that the white
                // logo and the big flash are shown. Step3 starts at 0.5 s.
                fActTime += Time.deltaTime;
                if (fActTime <= 0.25f)
                {
                    logo.Color = new Color(1, 1, 1, 1 - fActTime * 4);
                }
                else
                {
                    if (logo.Color.a != 0)
                    {
                        logo.Color = new Color(1, 1, 1, 0);
                    }
                    if (!logo_white.gameObject.active)
                    {
                        logo_white.gameObject.SetActiveRecursively(true);
                    }
                    if (!bigThunder.gameObject.active)
                    {
                        bigThunder.gameObject.SetActiveRecursively(true);
                    }
                }
                if (fActTime > 0.5)
                {
                    fActTime = 0f;
                    state = State.Step3;
                }
                break;
            case State.Step3:
                // The flash alpha is 1 - 3t, which reaches 0 at about 0.33 s. Once the alpha is
                // exactly 0, the outer check stops it changing.
                fActTime += Time.deltaTime;
                if (bigThunder.Color.a != 0)
                {
                    if (bigThunder.Color.a <= 0)
                    {
                        bigThunder.Color = new Color(1, 1, 1, 0);
                    }
                    else
                    {
                        bigThunder.Color = new Color(1, 1, 1, 1 - (fActTime) * 3);
                    }
                }

                if (loginCam.backgroundColor != Color.white)
                {
                    loginCam.backgroundColor = Color.white;
                }

                if (logo_white.gameObject.active)
                {
                    logo_white.gameObject.SetActiveRecursively(false);
                }

                // Negative alpha is clamped to 0, which allows the exact-zero check above to stop
                // the fade.
                if (bigThunder.Color.a < 0)
                {
                    bigThunder.Color = new Color(1, 1, 1, 0);
                }

                // From 0.2 s, the background and logo alpha are t - 0.2. For example, at t = 0.7
                // the alpha is 0.5. The logo is capped at 1 once it goes past it.
                if (fActTime > 0.2)
                {
                    titleBG.Color = new Color(1, 1, 1, (fActTime - 0.2f) / 1.0f);
                    if (!thunder.gameObject.active)
                    {
                        thunder.gameObject.SetActiveRecursively(true);
                    }

                    if (logo.Color.a != 1)
                    {
                        if (logo.Color.a > 1f)
                        {
                            logo.Color = new Color(1, 1, 1, 1);
                        }
                        else
                        {
                            logo.Color = new Color(1, 1, 1, (fActTime - 0.2f) / 1.0f);
                        }
                    }
                }

                // After 1.4 s the timer resets to 0, so Step4's pulse starts at zero alpha.
                if (fActTime > 1.4)
                {
                    fActTime = 0f;
                    state = State.Step4;
                }

                break;
            case State.Step4:
                // This is the same 2-second triangle pulse as the loading panel. The touch prompt
                // fades in from 0 to 1, the timer jumps to 1, and the prompt fades out again.
                fActTime -= Time.deltaTime;
                if (touchObject.active == false)
                {
                    touchObject.SetActiveRecursively(true);
                }
                if (fActTime <= 0)
                {
                    touch.Color = new Color(1, 1, 1, -fActTime);
                    if (fActTime <= -1.0f)
                    {
                        fActTime = 1.0f;
                    }
                }
                else
                {
                    touch.Color = new Color(1, 1, 1, fActTime);
                }

                // A click anywhere counts, not just on the touch prompt. Each click in this step
                // calls GameLogin again.
                if (Input.GetMouseButtonDown(0))
                {
                    SoundManager.instance.PlaySFX("CLICK0");
                    GameLogin();
                }

                break;
        }

        // The Escape check runs in every state, including while the splash is playing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AppQuit();
        }
    }

    private void AppQuit()
    {
        Application.Quit();
    } 

    /// <summary>
    /// The player has to tap twice when data isn't loaded yet. The first tap starts loading, and a
    /// tap after the callback sets dataLoad moves on to MainMenu. While loading is under way, a tap
    /// does nothing.
    /// </summary>
    public void GameLogin()
    {
        // 리소스 데이터 로딩이 끝 났을 경우
        if (DataManager.instance.dataLoad)
        {
            fActTime = 0f;
            state = State.None;
            // Setting state to None and hiding the prompt stops Step4 from taking more taps before
            // the level changes.
            touchObject.collider.enabled = false;
            touchObject.SetActiveRecursively(false);

            // A first run builds a new profile and car data and writes them to disk at once.
            // Otherwise the stored profile is loaded.
            if (!SaveDataManager.IsExistSaveData())
            {
                PlayerData.instance.myInfo = SaveDataManager.CreateNewData();
                PlayerData.instance.CreateMyCarData();
                SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
            }
            else
            {
                PlayerData.instance.myInfo = SaveDataManager.LoadPlayerInfo();
            }

            Application.LoadLevel("MainMenu");
        }

        // 리소스 로딩중이 아니면 리소스 로딩 메소드로 진입
        else if (DataManager.instance.loadingStart == false)
        {
            // The callback sets dataLoad only when DataLoad invokes it. The player is still in
            // Step4 and has to tap again.
            StartCoroutine(DataManager.instance.DataLoad(()=> { DataManager.instance.dataLoad = true; }));
        }
    }
}
