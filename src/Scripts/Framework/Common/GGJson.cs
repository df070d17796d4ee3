/*
 * Wraps Newtonsoft JSON so failures are logged instead of thrown. Serialize returns null and
 * Deserialize returns default(T) when the library throws, so callers must check for those values
 * rather than catch exceptions.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class GGJson
    {
        public static string Serialize(object i_object)
        {
            string retValue = null;

            try
            {
                retValue = JsonConvert.SerializeObject(i_object);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Exception while serializing data: " + ex);
            }

            return retValue;
        }

        public static T Deserialize<T>(string i_jsonString)
        {
            T retValue = default(T);

            try
            {
                retValue = JsonConvert.DeserializeObject<T>(i_jsonString);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Exception while deserialing data: " + ex);
            }

            return retValue;
        }
    }
}
