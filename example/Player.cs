/*
 * Drives the game from text commands and describes the resulting state as text. Constructing a
 * Player builds the scene and runs one zero-length frame. Tick advances time in fixed 0.1-second
 * frames. Run maps each command onto the same handler calls that Unity's input would make, then
 * runs another zero-length frame so the game reacts before Screen is read. Screen reads back only
 * the UI: labels, sprite names, active flags and positions. Taps ignore targets that are missing,
 * hidden or not taking raycasts, so a command aimed at something not showing changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: runs frames, turns typed commands into taps, drags and drops, and
/// reads back what the screen shows. No game rule lives here.
/// </summary>
public class Player
{
    /// <summary>
    /// Length of one simulated frame in seconds; Tick rounds the requested time to a whole number
    /// of these.
    /// </summary>
    public const float FRAME = 0.1f;

    public GameView m_View;

    public Player()
    {
        m_View = MainScene.Build();
        PlayerLoop.Frame(0);
    }

    public void Tick(float seconds)
    {
        // Rounded, not truncated: 1 s gives 10 frames, 0.36 s gives 3.6 and so 4 frames, and
        // anything under 0.05 s runs none.
        int frames = (int)Math.Round(seconds / FRAME);
        // Stops as soon as the game has called Application.Quit, so no frame runs after quitting.
        for (int i = 0; i < frames && !Application.QuitCalled; i++)
        {
            PlayerLoop.Frame(FRAME);
        }
    }

    /// <summary>
    /// Runs one command; false when it is not known.
    /// </summary>
    public bool Run(string line)
    {
        // Empty pieces are dropped, so extra spaces between arguments are harmless, and a blank
        // line returns true without running a frame.
        string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0)
        {
            return true;
        }
        switch (args[0])
        {
            // tick returns at once because it has already run its frames, so no extra zero-length
            // frame follows; arguments are not checked, and a missing one throws.
            case "tick": Tick(float.Parse(args[1], CultureInfo.InvariantCulture)); return true;
            case "buy": m_View.ClickBuyCar(); break;
            case "shop": m_View.ClickShop(); break;
            case "speedup": m_View.ClickSpeedUp(); break;
            case "menu": ViewBase<ShrinkView>.Instance.ClickMenu(); break;
            case "sound": ViewBase<ShrinkView>.Instance.ClickSound(); break;
            case "vibration": ViewBase<ShrinkView>.Instance.ClcikVibration(); break;
            // drag, run, sell and tap all press the car on space A, numbered from 1, and differ
            // only in the drop target; tap passes none, so it is just a press and a release.
            case "drag": Drag(Space(args[1]), Space(args[2]).GetComponent<ParkSpace>()); break;
            case "run": Drag(Space(args[1]), m_View.m_StartArea.GetComponent<StartArea>()); break;
            case "sell": Drag(Space(args[1]), m_View.m_Recycl.GetComponent<Recycl>()); break;
            case "tap": Drag(Space(args[1]), null); break;
            case "lap": Lap(); break;
            // pig and gift tap the first such component found on the road, or failing that under
            // CarPark.
            case "pig": Tap(First<PigBonus>()); break;
            case "gift": Tap(First<Gift>()); break;
            case "collect": Tap(Find("SecPage/Collect(Clone)/" + args[1])); break;
            case "shopbuy": Tap(ShopItem(args[1], "buy")); break;
            case "shopfree": Tap(ShopItem(args[1], "freeBtn")); break;
            case "shopclose": Tap(Find("SecPage/Shop(Clone)/close")); break;
            case "close": Tap(NewestClose()); break;
            // back releases Escape through Input rather than tapping a button.
            case "back": Input.PressKeyUp(KeyCode.Escape); break;
            default: return false;
        }
        PlayerLoop.Frame(0);
        return true;
    }

    GameObject Space(string id)
    {
        // Ids are 1-based, so "1" is m_CarPark[0]; a non-number or an id outside 1..15 throws.
        return m_View.m_CarPark[int.Parse(id) - 1];
    }

    /// <summary>
    /// Pointer down and up on the space; with a target and a car to drag, the drag events and the
    /// drop in between, in Unity's order: PointerUp, Drop, EndDrag.
    /// </summary>
    void Drag(GameObject from, IDropHandler target)
    {
        ParkSpace space = from.GetComponent<ParkSpace>();
        Car car = FirstIn<Car>(from);
        PointerEventData data = new PointerEventData();
        space.OnTouchDown();
        // Without a drop target or a car on the space, only the press and the release happen.
        if (target == null || car == null)
        {
            space.OnTouchUp();
            return;
        }
        // The target's world position becomes both the event position, which Car.OnDrag moves the
        // car to, and Input.mousePosition.
        Vector3 drop = ((Component)target).transform.position;
        data.position = drop;
        Input.mousePosition = drop;
        // Car.OnBeginDrag only starts a drag when GameView's pick matches this car, so the press
        // on the space comes before it.
        car.OnBeginDrag(data);
        car.OnDrag(data);
        space.OnTouchUp();
        target.OnDrop(data);
        // OnEndDrag comes last: it puts a car that is not running back at its space's local offset
        // and clears GameView's drag and pick state.
        car.OnEndDrag(data);
    }

    void Lap()
    {
        Collider2D goal = m_View.m_Goal.GetComponent<Collider2D>();
        foreach (RoadCar car in m_View.m_CarRoad.GetComponentsInChildren<RoadCar>())
        {
            // SendMessage calls OnTriggerEnter2D on each component of the car's GameObject that
            // has it, as if every road car had reached the goal at once.
            car.gameObject.SendMessage("OnTriggerEnter2D", goal);
        }
    }

    /// <summary>
    /// A prefab's button, tapped through its onClick when it shows and takes taps.
    /// </summary>
    void Tap(Component target)
    {
        if (target == null)
        {
            return;
        }
        Image image = target.GetComponent<Image>();
        // A real tap would miss an Image that ignores raycasts, so that target is skipped here
        // too; a target without an Image is still tapped.
        if (image != null && !image.raycastTarget)
        {
            return;
        }
        // The target must carry a Button; its onClick listeners run directly, with no pointer
        // events.
        target.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The "close" button of the newest dialog under SecPage that shows one.
    /// </summary>
    Transform NewestClose()
    {
        Transform secPage = m_View.transform.Find("SecPage");
        Transform close = null;
        // GetComponentsInChildren skips inactive objects and visits SecPage's children in order,
        // so the last dialog with a showing close button wins.
        foreach (Transform dialog in secPage.GetComponentsInChildren<Transform>())
        {
            if (dialog.parent == secPage && Find(dialog, "close") != null)
            {
                close = Find(dialog, "close");
            }
        }
        return close;
    }

    Component ShopItem(string number, string button)
    {
        // Items are numbered from 1 in ShopItems order; a covered item (disBtn showing) gives
        // null, so Tap does nothing.
        Transform item = ShopItems()[int.Parse(number) - 1];
        if (item.Find("disBtn").gameObject.activeSelf)
        {
            return null;
        }
        return Find(item, button);
    }

    List<Transform> ShopItems()
    {
        List<Transform> items = new List<Transform>();
        // Without an open shop the list stays empty.
        Transform content = Find("SecPage/Shop(Clone)/Content");
        if (content != null)
        {
            foreach (Button buy in content.GetComponentsInChildren<Button>())
            {
                // Each item is found through its active button named "buy", so the list follows
                // the order of those buttons under Content.
                if (buy.name == "buy")
                {
                    items.Add(buy.transform.parent);
                }
            }
        }
        return items;
    }

    Transform Find(string path)
    {
        return Find(m_View.transform, path);
    }

    static Transform Find(Transform root, string path)
    {
        Transform found = root.Find(path);
        // Transform.Find follows a slash-separated path even through inactive objects, so the
        // found object's own active flag is checked; only activeSelf is tested, not its parents'.
        if (found == null || !found.gameObject.activeSelf)
        {
            return null;
        }
        return found;
    }

    T First<T>() where T : Component
    {
        T found = FirstIn<T>(m_View.m_CarRoad);
        // Looks on the road first, then under CarPark, the parent shared by all spaces.
        return found != null ? found : FirstIn<T>(m_View.m_CarPark[0].transform.parent.gameObject);
    }

    static T FirstIn<T>(GameObject root) where T : Component
    {
        T[] all = root.GetComponentsInChildren<T>();
        return all.Length > 0 ? all[0] : null;
    }

    /// <summary>
    /// What the screen shows, as text.
    /// </summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        GameView v = m_View;
        // The experience fill is printed as a percentage, for example 0.35 prints "35%".
        sb.AppendLine("gold " + v.m_TotalGold.text + " | income " + v.m_SecondGold.text + " | Lv " + v.m_Lv.text
                      + " exp " + v.m_ExpFill.fillAmount.ToString("0%", CultureInfo.InvariantCulture) + " | buy " + v.m_BuyCarNeedGold.text);
        sb.Append("park:");
        foreach (GameObject space in v.m_CarPark)
        {
            // Hidden spaces are left out of the line.
            if (!space.activeSelf)
            {
                continue;
            }
            Car car = FirstIn<Car>(space);
            // ParkSpace_7 prints as " 7[", followed by the car level from its sprite name
            // (Car_Parking_3 prints Lv3) or "-" when the space is empty.
            sb.Append(" " + space.name.Substring("ParkSpace_".Length) + "[");
            sb.Append(car == null ? "-" : "Lv" + car.GetComponent<Image>().sprite.name.Substring("Car_Parking_".Length));
            sb.Append(space.transform.Find("recover").gameObject.activeSelf ? " run]" : "]");
        }
        sb.AppendLine();
        sb.Append("road:");
        foreach (RoadCar car in v.m_CarRoad.GetComponentsInChildren<RoadCar>())
        {
            sb.Append(" " + car.name.Replace("(Clone)", ""));
        }
        int lit = 0;
        foreach (GameObject start in v.m_StartList)
        {
            lit += start.GetComponent<Image>().sprite.name == "crm_start_2" ? 1 : 0;
        }
        sb.Append(" | lights " + lit + "/" + v.m_StartList.Count);
        // While Brand_2 is active it replaces the brand text on this line.
        sb.AppendLine(v.m_Brand_2.activeSelf ? " | full road bonus +10%" : " | brand " + v.m_BrandTxt.text);
        foreach (PigBonus pig in v.m_CarRoad.GetComponentsInChildren<PigBonus>())
        {
            sb.AppendLine("pig: " + pig.name.Replace("(Clone)", "") + " on the road");
        }
        foreach (Gift gift in v.m_CarPark[0].transform.parent.GetComponentsInChildren<Gift>())
        {
            // A gift whose Image ignores raycasts is listed as falling; Tap skips it for the same
            // reason.
            sb.AppendLine("gift box" + (gift.GetComponent<Image>().raycastTarget ? "" : " (falling)"));
        }
        if (v.m_SpeedUpTimePanle.activeSelf)
        {
            sb.AppendLine("speed-up " + v.m_SpeedUpTimeTxt.text);
        }
        Guide(sb);
        if (v.m_Shrink.activeSelf)
        {
            ShrinkView menu = ViewBase<ShrinkView>.Instance;
            // The menu counts as open when its background sits further right than local x = 144.
            sb.AppendLine("menu " + (menu.transform.Find("background").localPosition.x > 144 ? "open" : "closed")
                          + " | sound " + Switch(menu.m_SoundSwitch) + " | vibration " + Switch(menu.m_VibrationSwitch));
        }
        Dialogs(sb);
        return sb.ToString();
    }

    static string Switch(Image image)
    {
        // A missing sprite prints "?", and any sprite other than crm_voice_02 counts as off.
        return image.sprite == null ? "?" : image.sprite.name == "crm_voice_02" ? "on" : "off";
    }

    void Guide(StringBuilder sb)
    {
        // Guides are recognised by their clone names: one under the buy button, and Guide or
        // GuideMove directly under CarPark, each reported by the spot nearest to it.
        if (m_View.m_BuyCarBtn.transform.Find("Guide(Clone)") != null)
        {
            sb.AppendLine("guide: buy button");
        }
        Transform park = m_View.m_CarPark[0].transform.parent;
        foreach (string name in new[] { "Guide(Clone)", "GuideMove(Clone)" })
        {
            Transform guide = park.Find(name);
            if (guide != null)
            {
                sb.AppendLine("guide: " + (name == "Guide(Clone)" ? "tap " : "hand moving, now near ") + NearestSpot(guide.position));
            }
        }
    }

    string NearestSpot(Vector3 position)
    {
        // The start area is the first candidate and a space replaces it only when strictly closer,
        // so a tie goes to the start area or to the lower-numbered space.
        string best = "start area";
        Vector3 d = m_View.m_StartArea.transform.position - position;
        // Squared distance over x and y only; z plays no part.
        float bestDistance = d.x * d.x + d.y * d.y;
        foreach (GameObject space in m_View.m_CarPark)
        {
            d = space.transform.position - position;
            if (d.x * d.x + d.y * d.y < bestDistance)
            {
                bestDistance = d.x * d.x + d.y * d.y;
                best = "space " + space.name.Substring("ParkSpace_".Length);
            }
        }
        return best;
    }

    void Dialogs(StringBuilder sb)
    {
        Transform secPage = m_View.transform.Find("SecPage");
        foreach (Transform dialog in secPage.GetComponentsInChildren<Transform>())
        {
            // Only direct children of SecPage count as dialogs.
            if (dialog.parent != secPage)
            {
                continue;
            }
            string name = dialog.name.Replace("(Clone)", "");
            // A dialog with no Text at all prints just its name; otherwise DialogText tries gold,
            // content and background/gold in that order.
            Text text = dialog.GetComponentsInChildren<Text>().Length > 0 ? DialogText(dialog) : null;
            sb.Append("dialog " + name + (text != null ? ": " + text.text : ""));
            if (name == "Shop")
            {
                ShopLines(sb);
            }
            sb.AppendLine();
        }
    }

    static Text DialogText(Transform dialog)
    {
        foreach (string path in new[] { "gold", "content", "background/gold" })
        {
            Transform t = dialog.Find(path);
            if (t != null)
            {
                // The first path that exists is used even if it carries no Text, which gives null
                // and a name-only line.
                return t.GetComponent<Text>();
            }
        }
        return null;
    }

    void ShopLines(StringBuilder sb)
    {
        List<Transform> items = ShopItems();
        for (int i = 0; i < items.Count; i++)
        {
            Transform item = items[i];
            sb.AppendLine();
            sb.Append("  " + (i + 1) + ": " + item.Find("num").GetComponent<Text>().text);
            // An item counts as locked when its car picture's red channel is 0.
            if (item.Find("car").GetComponent<Image>().color.r == 0)
            {
                sb.Append(" locked");
            }
            if (item.Find("freeBtn").gameObject.activeSelf)
            {
                sb.Append(" [free]");
            }
            if (item.Find("disBtn").gameObject.activeSelf)
            {
                sb.Append(" covered, unlock at " + item.Find("unlockLv").GetComponent<Text>().text);
            }
        }
    }
}
