/*
 * Builds the menu scene's car showroom and animates the background panel behind the menu windows.
 * Start instantiates one car per data-table entry under TransCar and sorts them into an all-cars
 * list and an owned-cars list. Each frame, Update slides ObjBackground for whichever action Move,
 * Show or Hide started, lets the player drag to spin the shown car, and turns the two background
 * objects in opposite directions. Prev, Next, InitCarList, MoveCarIndex and LastPlayCar pick an
 * index in curList, and all of them go through SetCar to swap the visible car.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background : MonoBehaviour
{
    public GameObject ObjBG1;
    public GameObject ObjBG2;

    public GameObject TransCar;
    public GameObject ObjBackground;

    /// <summary>
    /// Rest position that Show slides the background back to; Hide records it from the current
    /// position, and StoreWindow can also write it directly.
    /// </summary>
    public Vector3 vPrevPos;

    Transform body;

    public bool bHide;

    protected enum State
    {
        Act_None,
        Act_Move_Mission,
        Act_Move_Ready,
        Act_Move_Show,
        Act_Move_Hide,
        Act_Move_Change,
    }
    protected State state;
    protected float fActTime;

    private float fAngle;
    private bool bRot;
    private Vector3 vStd;
    private Quaternion qtRot;

    /// <summary>
    /// Index 0 holds every car in the data table and index 1 only the cars the player owns; both
    /// lists hold the same GameObject instances, so moving or activating an entry affects both.
    /// </summary>
    public List<KeyValuePair<int, GameObject>>[] carLists = new List<KeyValuePair<int, GameObject>>[2];
    public List<KeyValuePair<int, GameObject>> curList;
    int nCurIndex;
    int nCurListIndex;
    KeyValuePair<int, GameObject> curCar;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < carLists.Length; i++)
        {
            carLists[i] = new List<KeyValuePair<int, GameObject>>();
        }

        List<Data_Car> list;
        list = DataManager.instance.LT_Car;
        for (int i = 0; i < list.Count; i++)
        {
            // The prefab array is read with the data table's index, so entry i of LT_Car must
            // correspond to PlayerData.instance.cars[i].
            GameObject obj = Instantiate(PlayerData.instance.cars[i]) as GameObject;
            obj.transform.parent = TransCar.transform;
            // Every car starts parked at x = 1000 and inactive; only the car whose ID matches
            // curCarIndex is put at the origin and turned on.
            obj.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            // The "Magnet" child is removed from the showroom copy, if the prefab has one.
            Transform magnet = obj.transform.FindChild("Magnet");
            if (magnet != null)
            {
                DestroyImmediate(magnet.gameObject);
            }

            obj.SetActiveRecursively(false);
            if (list[i].ID == PlayerData.instance.myInfo.curCarIndex)
            {
                obj.transform.localPosition = Vector3.zero;
                obj.SetActiveRecursively(true);
                curCar = new KeyValuePair<int, GameObject>(list[i].ID, obj);
            }

            if (list[i].ID == 10404 || list[i].ID == 10405)
            {
                obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else
            {
                obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            // Ownership is looked up by the ID as a string, because myCarList is keyed that way.
            if(PlayerData.instance.myInfo.myCarList.ContainsKey(list[i].ID.ToString()))           
                carLists[1].Add(new KeyValuePair<int, GameObject>(list[i].ID, obj));
            carLists[0].Add(new KeyValuePair<int, GameObject>(list[i].ID, obj));
        }

        // The car holder's starting rotation; drag rotations are applied on top of it.
        qtRot = TransCar.transform.localRotation;

        nCurListIndex = 0;
        curList = carLists[nCurListIndex];


    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.Act_Move_Mission:
                // With speed 5 each phase lasts about 0.2 seconds: the first lowers y from 25 to 0
                // with t = fActTime squared (fActTime 0.5 gives t 0.25 and y 18.75), and the
                // second moves x from -30 to 0 with t = (fActTime - 1) squared until fActTime
                // passes 2.
                fActTime += Time.deltaTime * 5.0f;

                if (fActTime * fActTime < 1.0f)
                {
                    ObjBackground.transform.localPosition = Vector3.Lerp(new Vector3(-30.0f, 25.0f, -200.0f), new Vector3(-30.0f, 0.0f, -200.0f), fActTime * fActTime);

                    if (fActTime > 1.0f)
                    {
                        ObjBackground.transform.localPosition = new Vector3(-30.0f, 0.0f, 50.0f);
                    }
                }
                else
                {
                    ObjBackground.transform.localPosition = Vector3.Lerp(new Vector3(-30.0f, 0.0f, -200.0f), new Vector3(0.0f, 0.0f, -200.0f), (fActTime - 1.0f) * (fActTime - 1.0f));

                    if (fActTime > 2.0f)
                    {
                        ObjBackground.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
                        state = State.Act_None;
                    }
                }

                break;
            case State.Act_Move_Ready:
                // The reverse of the mission slide: x goes from 0 to -30 first, then y rises from
                // 0 to 25.
                fActTime += Time.deltaTime * 5.0f;

                if (fActTime * fActTime < 1.0f)
                {
                    ObjBackground.transform.localPosition = Vector3.Lerp(new Vector3(0.0f, 0.0f, -200.0f), new Vector3(-30.0f, 0.0f, -200.0f), fActTime * fActTime);

                    if (fActTime > 1.0f)
                    {
                        ObjBackground.transform.localPosition = new Vector3(-30.0f, 0.0f, -200.0f);
                    }
                }
                else
                {
                    ObjBackground.transform.localPosition = Vector3.Lerp(new Vector3(-30.0f, 0.0f, -200.0f), new Vector3(-30.0f, 25.0f, -200.0f), (fActTime - 1.0f) * (fActTime - 1.0f));

                    if (fActTime > 2.0f)
                    {
                        ObjBackground.transform.localPosition = new Vector3(-30.0f, 25.0f, -200.0f);
                        state = State.Act_None;
                    }
                }

                break;
            case State.Act_Move_Show:
                // fActTime counts down from 1, so t = 1 - fActTime squared climbs from 0 to 1 and
                // the panel rises from y = -500 to vPrevPos.
                fActTime -= Time.deltaTime * 5.0f;
                ObjBackground.transform.localPosition = Vector3.Lerp(new Vector3(vPrevPos.x, -500.0f, -200.0f), new Vector3(vPrevPos.x, vPrevPos.y, -200.0f), 1.0f - fActTime * fActTime);
                if (fActTime < 0.0f)
                {
                    ObjBackground.transform.localPosition = new Vector3(vPrevPos.x, vPrevPos.y, -200.0f);
                    state = State.Act_None;
                }
                break;
            case State.Act_Move_Hide:
                fActTime += Time.deltaTime * 5.0f;
                // The start point is re-read every frame, so each step begins from where the last
                // one ended and the drop speeds up before it snaps to -500.
                Vector3 vPos = ObjBackground.transform.localPosition;
                ObjBackground.transform.localPosition = Vector3.Lerp(new Vector3(vPos.x, vPos.y, -200.0f), new Vector3(vPos.x, -500.0f, -200.0f), fActTime * fActTime);
                if (fActTime > 1.0f)
                {
                    ObjBackground.transform.localPosition = new Vector3(ObjBackground.transform.localPosition.x, -500.0f, -200.0f);
                    state = State.Act_None;
                }
                break;
        }

        // A drag only starts when the press lands on the current car's "CarCollider" child.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            Physics.Raycast(ray, out hit, Mathf.Infinity);

            if (hit.collider == curCar.Value.transform.FindChild("CarCollider").collider)
            {
                bRot = true;
                vStd = Input.mousePosition;
            }
        }

        if (bRot)
        {
            if (Input.GetMouseButton(0))
            {
                // One horizontal pixel is one degree of yaw: pressing at x = 400 and dragging to
                // 370 with fAngle 0 turns the car 30 degrees.
                TransCar.transform.localRotation = qtRot * Quaternion.Euler(0.0f, fAngle + vStd.x - Input.mousePosition.x, 0.0f);

            }

            if (Input.GetMouseButtonUp(0))
            {
                // The drag's angle is added to fAngle on release, so the next drag continues from
                // where the car was left.
                fAngle += vStd.x - Input.mousePosition.x;

                bRot = false;
            }

        }

        // Mathf.Deg2Rad * 10 is about 0.17, and Euler takes degrees, so each object turns about
        // 0.17 degrees per frame.
        ObjBG1.transform.localRotation = ObjBG1.transform.localRotation * Quaternion.Euler(0.0f, 0.0f, Mathf.Deg2Rad * 10.0f);
        ObjBG2.transform.localRotation = ObjBG2.transform.localRotation * Quaternion.Euler(0.0f, 0.0f, -Mathf.Deg2Rad * 10.0f);
    }

    /// <summary>
    /// Only the mission and ready windows start a slide; any other window leaves the current action
    /// as it is.
    /// </summary>
    public void Move(Window.Main Wnd)
    {
        fActTime = 0.0f;
        if (Wnd == Window.Main.Mission)
        {
            state = State.Act_Move_Mission;
        }
        else if (Wnd == Window.Main.Ready)
        {
            state = State.Act_Move_Ready;
        }
    }

    public void Show()
    {
        fActTime = 1.0f;
        state = State.Act_Move_Show;
        bHide = false;
    }

    public void Hide()
    {
        // Saves the current position so a later Show returns the panel to it.
        vPrevPos = ObjBackground.transform.localPosition;
        fActTime = 0.0f;
        state = State.Act_Move_Hide;
        bHide = true;

    }

    public void Prev()
    {
        // Wraps around: stepping back from 0 in a five-car list gives index 4.
        nCurIndex--;

        if (nCurIndex < 0)
        {
            nCurIndex = curList.Count - 1;
        }

        SetCar(nCurIndex);
    }

    public void Next()
    {
        nCurIndex++;

        if (nCurIndex >= curList.Count)
        {
            nCurIndex = 0;
        }

        SetCar(nCurIndex);
    }

    /// <summary>
    /// Switches between the full and owned lists and shows the last entry of the chosen list.
    /// </summary>
    public void InitCarList(int nList)
    {
        nCurListIndex = nList;
        curList = carLists[nCurListIndex];
        nCurIndex = curList.Count - 1;

        SetCar(nCurIndex);
    }

    /// <summary>
    /// carIndex is a position in the full list, not a car ID.
    /// </summary>
    public void MoveCarIndex(int carIndex)
    {

        nCurListIndex = 0;
        curList = carLists[nCurListIndex];
        nCurIndex = carIndex;


        SetCar(nCurIndex);
    }

    /// <summary>
    /// Parks the old car at x = 1000 and deactivates it before activating the new one at the
    /// origin.
    /// </summary>
    public void SetCar(int nIndex)
    {
        curCar.Value.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        curCar.Value.SetActiveRecursively(false);
        curList[nIndex].Value.SetActiveRecursively(true);
        curList[nIndex].Value.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        curCar = curList[nIndex];

        // Shifts the car by its "body" child's offset so the body sits at the holder's origin: a
        // body at (0, 0.5, 1) moves the car to (0, -0.5, -1).
        curCar.Value.transform.localPosition -= curCar.Value.transform.FindChild("body").localPosition;

        fActTime = 0.0f;
        // Setting this state ends any running background slide, since Update's switch only moves
        // the panel in the four other action states.
        state = State.Act_Move_Change;
    }

    /// <summary>
    /// Returns the car's ID (the pair's key), not its position in a list.
    /// </summary>
    public int GetCurCarIndex()
    {
        return curCar.Key;
    }

    /// <summary>
    /// Stores the car's position in the full list; an ID that is not found leaves lastPlayIndex
    /// unchanged.
    /// </summary>
    public void SetLastPlayCar(int id)
    {
        for (int i = 0; i < carLists[0].Count; i++)
        {
            if (carLists[0][i].Key == id)
            {
                PlayerData.instance.myInfo.lastPlayIndex = i;
                break;
            }
        }
    }
    /// <summary>
    /// Overwrites lastPlayIndex with the full-list position of the owned list's last entry, which
    /// is the car most recently appended by AddMyCar or by Start.
    /// </summary>
    public void LastPlayCar()
    {
        nCurListIndex = 0;
        curList = carLists[nCurListIndex];

        for (int i = 0; i < carLists[0].Count; i++)
        {
            if (carLists[0][i].Key == carLists[1][carLists[1].Count - 1].Key)
            {
                PlayerData.instance.myInfo.lastPlayIndex = i;
                break;
            }
        }

        // When this flag is off, the first car in the full list is shown instead.
        if (PlayerData.instance.myInfo.tt_Robby[0])
        {
            nCurIndex = PlayerData.instance.myInfo.lastPlayIndex;
        }
        else
        {
            nCurIndex = 0;
        }

        LogManager.Log("current Index : " + nCurIndex);
        SetCar(nCurIndex);
    }

    /// <summary>
    /// nIndex is compared with the car ID; the entry is appended without a duplicate check, so
    /// adding the same ID twice lists it twice.
    /// </summary>
    public void AddMyCar(int nIndex)
    {
        for (int i = 0; i < carLists[0].Count; i++)
        {
            if (carLists[0][i].Key == nIndex)
            {
                carLists[1].Add(new KeyValuePair<int, GameObject>(carLists[0][i].Key, carLists[0][i].Value));
                break;
            }
        }
    }

}
