/*
 * Serializable list of per-booster save records; GetDataById returns the first record with a
 * matching Id, or null.
 */
using System.Collections.Generic;

[System.Serializable]
public class BoostersData {
    public List<BoosterData> Data;

    public BoostersData() {
        Data = new List<BoosterData>();
    }

    public BoosterData GetDataById(string id) {
        foreach(BoosterData data in Data) {
            if(data.Id == id) {
                return data;
            }
        }
        return null;
    }
}
