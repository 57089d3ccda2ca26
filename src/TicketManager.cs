/*
 * Grants tickets once per daily 19:00 boundary. Initialize runs once: it fetches NTP UTC and local
 * times, keeps their tick difference, and starts RechargeTicket. Every checkInterval seconds,
 * RechargeTicket compares the saved last-recovery time with the corrected current time. When a
 * boundary has passed, it adds tickets, saves, and refreshes the header.
 */
using System.Collections;

using UnityEngine;

using CalbeTia.Net;
using CalbeTia;
using CalbeTia.Object;

public class TicketManager : SingletonMonoBehaviour<TicketManager>
{
    bool isInitialized;

    long diffTime; 

    float checkInterval = 600.0f;

    //現在の時間による指定時間経過判定
    public static bool IsRecharge(System.DateTime lastRechargeTime, System.DateTime currentTime)
    {
        // The next boundary is 19:00 on the day of the last recharge, or on the following day if
        // the recharge came at or after 19:00: a recharge at 20:00 waits for 19:00 the next day.
        System.DateTime nextRechargeTime = new System.DateTime(lastRechargeTime.Year, lastRechargeTime.Month, lastRechargeTime.Day, 19, 0, 0);

        if (lastRechargeTime >= nextRechargeTime)
            nextRechargeTime = nextRechargeTime.AddDays(1);

        Debug.Log("nextRechargeTime = " + nextRechargeTime);

        return lastRechargeTime < nextRechargeTime && nextRechargeTime <= currentTime;
    }

    //初期化
    public IEnumerator Initialize()
    {
        if (SingletonMonoBehaviour<TicketManager>.Instance.isInitialized) yield break;

        yield return StartCoroutine(NTP.GETUTCTime());
        NTP.GETLocalTime();

        // RechargeTicket adds this tick difference to DateTime.Now to get its current time.
        diffTime = NTP.utcTime.Ticks - NTP.localTime.Ticks;

        SingletonMonoBehaviour<TicketManager>.Instance.isInitialized = true;

        StartCoroutine(RechargeTicket());
    }

    /// <summary>
    /// チケットリチャージ.
    /// </summary>
    public IEnumerator RechargeTicket()
    {
        while (true)
        {
            System.DateTime lastRechargeTime = new System.DateTime(UserData.global.lastRecoveryTicketTime);
            long nowTicks = System.DateTime.Now.Ticks + diffTime;
            System.DateTime currentTime = new System.DateTime(nowTicks);

            if (IsRecharge(lastRechargeTime, currentTime))
            {
                int RechargeTicketValue = 5;

                int ticket = UserData.global.ticket;                            //現在のチケット               
                int addValue = Item.TICKET_MAX_NUM - ticket;                                 //追加可能分
                // Adds 5 unless fewer fit below Item.TICKET_MAX_NUM: with 2 free slots, it adds
                // only 2.
                addValue = addValue >= RechargeTicketValue ? RechargeTicketValue : addValue;//9999で最大
                UserData.global.ticket += addValue;                             //チケット足す

                UserData.global.lastRecoveryTicketTime = nowTicks;                //最終回復を今の時間へ

                UserData.SaveGlobal();                                          //セーブ

                //チケット表示よしよし
                HeaderMenuView.Refresh();
            }

            // WaitForSeconds uses scaled time, so a grant can come up to checkInterval (600
            // seconds as initialised) after the boundary.
            yield return new WaitForSeconds(checkInterval);
        }
    }
}
