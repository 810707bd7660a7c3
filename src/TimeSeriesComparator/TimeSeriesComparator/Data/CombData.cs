/*
 * Holds one pairing of an observation item with a simulation item as read from a settings file;
 * Index is its one-based place in the list, and isUsed is a flag taken from the file.
 */
namespace LANNOLOR.TimeSeriesComparator.Data
{
    // a pair of items to compare; numbers count from 1
    public class CombData
    {
        public string ObsItem, SimItem;
        public int ObsItemNo, SimItemNo, Index;
        public bool isUsed;

        public CombData(string obsItem, string simItem, int obsItemNo, int simItemNo, int index, bool isUsed)
        {
            ObsItem = obsItem;
            SimItem = simItem;
            ObsItemNo = obsItemNo;
            SimItemNo = simItemNo;
            Index = index;
            this.isUsed = isUsed;
        }
    }
}
