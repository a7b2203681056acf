using System;
using UnityEngine;

/// <summary>
/// Tickets ("GateNum"): one comes back each refill period since "GateTime", up to
/// PublicValue.maxGateNum. The labels given last are kept current while they exist.
/// </summary>
public class CGate : SingletonBase<CGate>
{
    static readonly TimeSpan refillPeriod = TimeSpan.FromMinutes(10);

    UILabel gateNumLabel;
    UILabel gateTimeLabel;

    public void CalculatePlusGate(UILabel gateNum, UILabel gateTimeLabel)
    {
        this.gateNumLabel = gateNum;
        this.gateTimeLabel = gateTimeLabel;
        Refresh();
    }

    void Update()
    {
        if (gateNumLabel != null && gateTimeLabel != null)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        int gateNum = PlayerPrefs.GetInt("GateNum");
        if (gateNum >= PublicValue.maxGateNum)
        {
            gateNumLabel.text = gateNum.ToString();
            gateTimeLabel.text = "MAX";
            return;
        }

        // Whole periods passed become tickets; GateTime moves on by those periods only, so the
        // part of a period already passed still counts toward the next ticket.
        DateTime gateTime = DateTime.Parse(PlayerPrefs.GetString("GateTime"));
        long periods = (DateTime.Now - gateTime).Ticks / refillPeriod.Ticks;
        if (periods > 0)
        {
            gateNum = (int)Math.Min(gateNum + periods, PublicValue.maxGateNum);
            gateTime = gateTime.AddTicks(periods * refillPeriod.Ticks);
            PlayerPrefs.SetInt("GateNum", gateNum);
            PlayerPrefs.SetString("GateTime", gateTime.ToString());
        }

        gateNumLabel.text = gateNum.ToString();
        if (gateNum >= PublicValue.maxGateNum)
        {
            gateTimeLabel.text = "MAX";
        }
        else
        {
            TimeSpan left = gateTime + refillPeriod - DateTime.Now;
            gateTimeLabel.text = string.Format("{0}:{1:00}", left.Minutes, left.Seconds);
        }
    }
}
