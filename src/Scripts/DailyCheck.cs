/*
 * Shows a seven-day attendance reward board at most once per calendar day. Start compares today
 * with the saved last-claim date. It destroys the board if the cycle is finished, the date is
 * unchanged or tutorial flag tt_InGame[0] is unset. Init resets the streak after a gap, advances
 * cAttend, hides claimed icons and moves the Target marker to today's slot. OnClickGet grants that
 * day's reward, marks it claimed, stores today's date and saves the player info.
 */
using UnityEngine;
using System; 
using System.Globalization;

public class DailyCheck : MonoBehaviour {

    /// <summary>
    /// This format is used to write beforeDay; reading it back uses DateTime.Parse with the
    /// invariant culture.
    /// </summary>
    public string type = "MM/dd/yyyy HH:mm:ss";
    public string time = string.Empty;
    /// <summary>
    /// Only slots 1 to 7 are used, matching dailyCheck entries 1 to 7.
    /// </summary>
    public PackedSprite[] Icon = new PackedSprite[8];
    public SpriteText DayNum;
    public UIButton btnDGet;
    public PackedSprite Target;
    string beforeDay;
    DateTime today;
    DateTime bDay;
    TimeSpan subtraction;
    int cAttend; // 접속 횟수
    // Use this for initialization
    void Start () {

        today = DateTime.Today;
        beforeDay = PlayerData.instance.myInfo.beforeDay;
        // A saved date that cannot be parsed throws here, before any of the checks below.
        bDay = DateTime.Parse(beforeDay, CultureInfo.InvariantCulture);
        // Both dates are whole days, so Days counts calendar days. Example: a claim yesterday
        // gives 1 and a claim two days ago gives 2.
        subtraction = today - bDay;
        cAttend = PlayerData.instance.myInfo.cAttend;
        // Days 0 means today's reward was already claimed, and dailyCheck[0] means day 7 was
        // reached.
        if(PlayerData.instance.myInfo.dailyCheck[0] || subtraction.Days == 0 || !PlayerData.instance.myInfo.tt_InGame[0]) {
            Destroy(gameObject);
            return;
        }
        // Clicks reach OnClickGet by its name, and the delegate gives the pressed-size feedback.
        btnDGet.scriptWithMethodToInvoke = this;
        btnDGet.methodToInvoke = "OnClickGet";
        btnDGet.SetInputDelegate(BtnInputDelegate);
        Init();
	}
    void Init() {
        transform.localPosition = new Vector3(0, 0, 310);
        // Any gap other than exactly one day restarts the streak. Example: a last claim three days
        // ago clears cAttend and days 1 to 7.
        if(subtraction.Days != 1) { //오늘 날짜가 마지막 날짜랑 비슷하지 않으면 초기화
            PlayerData.instance.myInfo.cAttend = 0;
            for (int i = 1; i < 8; i++) PlayerData.instance.myInfo.dailyCheck[i] = false; // a new streak takes its days again
        }
        // cAttend moves on only from 0 or once its day is claimed. Example: day 2 claimed
        // yesterday gives 3, but an unclaimed day 2 stays at 2.
        if (PlayerData.instance.myInfo.cAttend == 0 || PlayerData.instance.myInfo.dailyCheck[PlayerData.instance.myInfo.cAttend]) // one step a day: not again before today's is taken
            PlayerData.instance.myInfo.cAttend++;
        for (int i = 1; i < 8; i++) { // 다 받아진 애들은 체크 표시 
            if(PlayerData.instance.myInfo.dailyCheck[i]) {
                Icon[i].gameObject.SetActiveRecursively(false);
            }
        }
        for (int i = 1; i < 8; i++) {
                // Only the unclaimed slot whose index equals cAttend gets the marker.
                if (!PlayerData.instance.myInfo.dailyCheck[i] && i == PlayerData.instance.myInfo.cAttend) { //받아지지 않은 애들을 하나씩 받을수 있게 타겟팅
                switch (i) {
                    case 1: // 부스터 획득 증가 1 부스터 없어지는 시간 늘어남 1 
                        // The slots form two rows: days 1 to 3 at y 68 and days 4 to 7 at y -55.
                        Target.transform.localPosition = new Vector3(-63, 68, -2);  break;
                    case 2: // 금화 3000 
                        Target.transform.localPosition = new Vector3(62, 68, -2); break;
                    case 3: // 다이아 5개 다이아몬드 5 
                        Target.transform.localPosition = new Vector3(187, 68, -2);  break;
                    case 4: // 금화 5000 
                        Target.transform.localPosition = new Vector3(-188, -55, -2);  break;
                    case 5: // 금화 7000 
                        Target.transform.localPosition = new Vector3(-63, -55, -2); break;
                    case 6: // 금화 9000 
                        Target.transform.localPosition = new Vector3(62, -55, -2); break;
                    case 7: // 다이아 10개 다이아몬드 7 
                        Target.transform.localPosition = new Vector3(187, -55, -2); break;
                }
            }
        }
        // The day counter shows the streak day that can be claimed now.
        DayNum.Text = PlayerData.instance.myInfo.cAttend.ToString();

    }
    // Update is called once per frame
    void Update () {
	
	}
    void OnClickGet() {
        // Each case checks its own flag, so a repeated click grants nothing more but still
        // rewrites the date and saves.
        switch (PlayerData.instance.myInfo.cAttend) {
            case 1: // 부스터 획득 증가 1 부스터 없어지는 시간 늘어남 1 
                if (!PlayerData.instance.myInfo.dailyCheck[1]) {
                    // Day 1 adds one to each of five item counters instead of giving currency.
                    ++PlayerData.instance.myInfo.expIncCnt;
                    ++PlayerData.instance.myInfo.boosterNoDelayCnt;
                    ++PlayerData.instance.myInfo.boosterTimeIncCnt;
                    ++PlayerData.instance.myInfo.destroyScoreIncCnt;
                    ++PlayerData.instance.myInfo.timeIncCnt;
                    PlayerData.instance.myInfo.dailyCheck[1] = true; 
                }
                break;
            case 2: // 금화 3000 
                if (!PlayerData.instance.myInfo.dailyCheck[2]) {
                    PlayerData.instance.myInfo.money += 3000;
                    // The top bar's gold text is refreshed at once so it matches the new balance.
                    WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
                    PlayerData.instance.myInfo.dailyCheck[2] = true; 
                }
                break;
            case 3: // 다이아 5개 다이아몬드 5 
                if(!PlayerData.instance.myInfo.dailyCheck[3]) {
                    PlayerData.instance.myInfo.cash += 5;
                    WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
                    PlayerData.instance.myInfo.dailyCheck[3] = true;
                }
                break;
            case 4: // 금화 5000 
                if (!PlayerData.instance.myInfo.dailyCheck[4]) {
                    PlayerData.instance.myInfo.money += 5000;
                    WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
                    PlayerData.instance.myInfo.dailyCheck[4] = true; 
                }
                break;
            case 5: // 금화 7000 
                if (!PlayerData.instance.myInfo.dailyCheck[5]) {
                    PlayerData.instance.myInfo.money += 7000;
                    WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
                    PlayerData.instance.myInfo.dailyCheck[5] = true; 
                }
                break;
            case 6: // 금화 9000 
                if (!PlayerData.instance.myInfo.dailyCheck[6]) {
                    PlayerData.instance.myInfo.money += 9000;
                    WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
                    PlayerData.instance.myInfo.dailyCheck[6] = true; 
                }
                break;
            case 7: // 다이아 10개 다이아몬드 7 
                if (!PlayerData.instance.myInfo.dailyCheck[7]) {
                    PlayerData.instance.myInfo.cash += 10;
                    WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
                    PlayerData.instance.myInfo.dailyCheck[7] = true;
                    // Finishing day 7 also sets dailyCheck[0], which makes Start destroy the board
                    // on every later run.
                    PlayerData.instance.myInfo.dailyCheck[0] = true;
                }
                break;
        }
        // Storing today here makes the next Start see Days 0 and skip the board until tomorrow.
        PlayerData.instance.myInfo.beforeDay = DateTime.Today.ToString(type, CultureInfo.InvariantCulture); // 날짜 저장
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
        // The board is moved off to x 1000 rather than destroyed.
        transform.localPosition = new Vector3(1000, 0, 310);
    }
    void BtnInputDelegate(ref POINTER_INFO ptr) { // 버튼 사이즈 조절
        // The button shrinks to 0.8 while it is pressed, held or dragged; any other event restores
        // full size.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        else {
            ptr.targetObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
