namespace BririRix
{

/// <summary>
/// The platform side of the analytics events; UnityPlugin_Android hands them to the Android
/// activity. The forms report clicks and passed missions through the two helpers.
/// </summary>
public abstract class UnityPlugin
{
    public abstract void DoEvent(string eventname, string paramChapter, string paramMission);

    public abstract void DoStartMission(string missionID);

    public abstract void DoFinishMission(string missionID);

    public abstract void DoMissionFail(string missionID);

    public abstract void DoBuy(string productId, int productCount, double payPrice);

    public void DoEventClick(string eventname, string param)
    {
        DoEvent(eventname, string.Empty, param);
    }

    public void DoEventPass(string eventname, string mission, string star)
    {
        DoEvent(eventname, mission, star);
    }
}

}
