using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.WeatherNs;

namespace Cyrivan.Newsstand
{
    /// <summary>
    /// The newspaper's state in the save: the seed its issues are drawn with, and the ad the
    /// player bought (its article id and the day number it was bought on; 0: none).
    /// </summary>
    public class NewsstandMgr : ArchivableModule<NewsstandMgr>
    {
        public int Seed { get; private set; }

        public int AdvertisementID { get; private set; }

        public int AdvertisementDays { get; private set; }

        /// <summary>
        /// Articles of missions in this issue; none are placed by the newspaper itself.
        /// </summary>
        public List<int> MissionIDs { get; private set; }

        /// <summary>
        /// Today's weather, as the index of its picture.
        /// </summary>
        public int WeatherState
        {
            get { return (int)Module<WeatherModule>.Self.CurWeatherState; }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            Seed = new System.Random().Next();
        }

        public void AddAdvertisement(int id, int days)
        {
            AdvertisementID = id;
            AdvertisementDays = days;
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(Seed);
            w.Write(AdvertisementID);
            w.Write(AdvertisementDays);
        }

        protected override void Deserialize(BinaryReader r)
        {
            Seed = r.ReadInt32();
            AdvertisementID = r.ReadInt32();
            AdvertisementDays = r.ReadInt32();
        }
    }
}
