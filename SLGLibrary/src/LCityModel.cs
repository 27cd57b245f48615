/*
 * Keeps the CityModel given to InitLSharp in the protected mMain field.
 */
namespace SLGLibrary
{
    class LCityModel:LSharpModel
    {
        protected CityModel mMain;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = data as CityModel;
        }
    }
}
