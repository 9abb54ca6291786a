/*
 * Constructs the game's object tree in code and returns its GameView with the fields it reads
 * already bound. A camera carrying an AntialiasingEffect comes first, with its shaders looked up
 * by name. Next come the Canvas that holds GameView and its children, a grid of parking spaces,
 * the road and the collapsed menu. SecPageCanvas and AndroidHelper are separate root objects.
 * Player calls Build once and then runs a zero-length frame, so everything added here exists
 * before any frame runs.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene in code, as the engine's scene file would: the camera, the game canvas
/// with everything GameView binds, the dialog canvas and the Android helper.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Number of parking spaces; Build lays them out three to a row, so 15 gives five rows.
    /// </summary>
    public const int PARK_COUNT = 15;

    public static GameView Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        AntialiasingEffect effect = camera.AddComponent<AntialiasingEffect>();
        // Shader.Find returns null for a name with no loaded shader, and none of these results is
        // checked here.
        effect.ssaaShader = Shader.Find("Hidden/SSAA");
        effect.dlaaShader = Shader.Find("Hidden/DLAA");
        effect.nfaaShader = Shader.Find("Hidden/NFAA");
        effect.shaderFXAAPreset2 = Shader.Find("Hidden/FXAA Preset 2");
        effect.shaderFXAAPreset3 = Shader.Find("Hidden/FXAA Preset 3");
        effect.shaderFXAAII = Shader.Find("Hidden/FXAA II");
        effect.shaderFXAAIII = Shader.Find("Hidden/FXAA III");

        GameObject canvas = new GameObject("Canvas");
        GameView view = canvas.AddComponent<GameView>();
        // The Canvas sits on the same GameObject as GameView, and every child below is parented
        // under it.
        view.m_Canvas = canvas.AddComponent<Canvas>();
        view.m_Recycl = Child(canvas, "Recycl").AddComponent<Image>();
        view.m_Recycl.gameObject.AddComponent<Recycl>();
        view.m_Goal = Child(canvas, "goal").AddComponent<Image>();
        // This Collider2D is what Player.Lap hands to each road car's OnTriggerEnter2D.
        view.m_Goal.gameObject.AddComponent<Collider2D>();
        // Gold, Brand_1 and BuyCarBtn are plain parents; GameView writes to the Text children
        // built under them.
        view.m_Gold = Child(canvas, "Gold");
        view.m_TotalGold = Child(view.m_Gold, "TotalGold").AddComponent<Text>();
        view.m_SecondGold = Child(view.m_Gold, "SecondGold").AddComponent<Text>();
        view.m_Brand_1 = Child(canvas, "Brand_1");
        view.m_BrandTxt = Child(view.m_Brand_1, "BrandTxt").AddComponent<Text>();
        view.m_Brand_2 = Child(canvas, "Brand_2");
        view.m_Lv = Child(canvas, "Lv").AddComponent<Text>();
        view.m_ExpFill = Child(canvas, "ExpFill").AddComponent<Image>();
        view.m_BuyCarBtn = Child(canvas, "BuyCarBtn");
        view.m_BuyCarNeedGold = Child(view.m_BuyCarBtn, "BuyCarNeedGold").AddComponent<Text>();
        view.m_ShopBtn = Child(canvas, "ShopBtn");
        view.m_SpeedUp = Child(canvas, "SpeedUp");
        view.m_SpeedUpVideo = Child(canvas, "SpeedUpVideo");
        view.m_SpeedUpTimePanle = Child(canvas, "SpeedUpTimePanle");
        view.m_SpeedUpTimeTxt = Child(view.m_SpeedUpTimePanle, "SpeedUpTimeTxt").AddComponent<Text>();
        // The timer panel and the effect start hidden; Player.Screen only prints the timer while
        // the panel is active.
        view.m_SpeedUpTimePanle.SetActive(false);
        view.m_SpeedUpEffect = Child(canvas, "SpeedUpEffect");
        view.m_SpeedUpEffect.SetActive(false);
        view.m_StartArea = Child(canvas, "StartArea");
        view.m_StartArea.AddComponent<StartArea>();
        // Player.NearestSpot measures guide positions against this point as well as against the
        // spaces.
        view.m_StartArea.transform.localPosition = new Vector3(-270, 20);

        GameObject park = Child(canvas, "CarPark");
        view.m_CarPark = new GameObject[PARK_COUNT];
        for (int i = 0; i < PARK_COUNT; i++)
        {
            GameObject space = Child(park, "ParkSpace_" + (i + 1));
            // A three-column grid 150 units apart, from the top left: space 1 (i = 0) is at (-150,
            // 300), space 5 (i = 4) at (0, 150), and space 15 (i = 14) at (150, -300).
            space.transform.localPosition = new Vector3(-150 + 150 * (i % 3), 300 - 150 * (i / 3));
            space.AddComponent<ParkSpace>();
            // The tips and recover children start hidden; Player.Screen reads recover's active
            // flag to mark a space whose car is running.
            Child(space, "tips").SetActive(false);
            Child(space, "recover").SetActive(false);
            Child(space, "CarShadow");
            // m_CarPark[i] holds space i + 1, and all spaces share CarPark as parent, which Player
            // reaches through m_CarPark[0].transform.parent.
            view.m_CarPark[i] = space;
        }
        view.m_CarRoad = Child(canvas, "CarRoad");

        view.m_Shrink = Child(canvas, "Shrink");
        view.m_Shrink.AddComponent<Image>();
        ShrinkView shrink = view.m_Shrink.AddComponent<ShrinkView>();
        GameObject background = Child(view.m_Shrink, "background");
        shrink.m_SoundSwitch = Child(background, "SoundSwitch").AddComponent<Image>();
        shrink.m_SoundIcon = Child(shrink.m_SoundSwitch.gameObject, "SoundIcon").AddComponent<Image>();
        shrink.m_VibrationSwitch = Child(background, "VibrationSwitch").AddComponent<Image>();
        shrink.m_VibrationIcon = Child(shrink.m_VibrationSwitch.gameObject, "VibrationIcon").AddComponent<Image>();
        shrink.m_AdsBtn = Child(background, "AdsBtn").AddComponent<Image>();
        // The menu is built complete and then hidden; Player.Screen only describes it while
        // m_Shrink is active.
        view.m_Shrink.SetActive(false);

        // SecPage is a bare child of the game canvas; Player finds dialogs, the shop and the
        // collect buttons by paths under it.
        Child(canvas, "SecPage");
        new GameObject("SecPageCanvas").AddComponent<Canvas>();
        new GameObject("AndroidHelper").AddComponent<AndroidHelper>();
        return view;
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's local position, rotation and scale as set,
    /// instead of adjusting them to preserve its world pose.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
