/*
 * Links this behaviour to its hosting FamilyCityReportPopup, whose mData feeds every report view.
 */
namespace SLGLibrary
{
    partial class LFamilyCityReportPopup : LSharpBehaviour
    {
        FamilyCityReportPopup mMain;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = mScript as FamilyCityReportPopup;
        }
    }
}
