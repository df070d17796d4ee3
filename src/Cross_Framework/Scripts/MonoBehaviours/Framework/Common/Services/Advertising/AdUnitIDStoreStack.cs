/*
 * Keeps two indexes over the same AdUnitInfo objects. A per-device dictionary keyed by infoId
 * gives direct lookup. A list in insertion order serves reverse lookup by ad unit id and full
 * listing. Add and Clear update both indexes together.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdUnitIDStoreStack
    {
        private Dictionary<AdDeviceType, Dictionary<string, AdUnitInfo>> stack;
        private List<AdUnitInfo> stackList;

        public AdUnitIDStoreStack()
        {
            stack = new Dictionary<AdDeviceType, Dictionary<string, AdUnitInfo>>();
            stackList = new List<AdUnitInfo>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a duplicate infoId on the same device type,
        /// and ArgumentNullException for a null infoId. Either throw happens before the list
        /// append, so the two indexes stay matched.
        /// </summary>
        public void Add(AdUnitInfo info)
        {
            if (stack.ContainsKey(info.deviceType))
            {
                stack[info.deviceType].Add(info.infoId, info);
            }
            else
            {
                stack.Add(info.deviceType, new Dictionary<string, AdUnitInfo>() { { info.infoId, info } });
            }

            stackList.Add(info);
        }

        public bool IsEmpty()
        {
            return (stackList.Count == 0);
        }

        /// <summary>
        /// A null infoId throws ArgumentNullException once the device type is present, because
        /// Dictionary.ContainsKey rejects null keys.
        /// </summary>
        public bool Exists(AdDeviceType deviceType, string infoId)
        {
            return (stack.ContainsKey(deviceType) && (stack[deviceType].ContainsKey(infoId)));
        }

        public string GetAdUnitId(AdDeviceType deviceType, string infoId)
        {
            return (Exists(deviceType, infoId) ? stack[deviceType][infoId].adUnitId : null);
        }

        public AdUnitInfo GetAdUnitInfo(AdDeviceType deviceType, string infoId)
        {
            return (Exists(deviceType, infoId) ? stack[deviceType][infoId] : null);
        }

        /// <summary>
        /// This is a linear scan using ordinal string equality. It returns the first match in
        /// insertion order, or null when there is none.
        /// </summary>
        public AdUnitInfo GetAdUnitInfoByAdUnitId(string adUnitId)
        {
            AdUnitInfo info = null;
            for (int i = 0, length = stackList.Count; i < length; i++)
            {
                if (stackList[i].adUnitId == adUnitId)
                {
                    info = stackList[i];
                    break;
                }
            }

            return info;
        }

        public List<AdUnitInfo> GetAllAdUnitInfo()
        {
            // Returns the live internal list, not a copy. Changes a caller makes to it bypass the
            // dictionary index.
            return stackList;
        }

        public void Clear()
        {
            stack.Clear();
            stackList.Clear();
        }
    }

}
