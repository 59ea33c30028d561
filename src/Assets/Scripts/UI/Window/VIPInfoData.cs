/*
 * Plain data holder with public fields, no methods and no validation.
 */
using UnityEngine;

public class VIPInfoData  {
    public int id;
    public string title;
    public string iconUrl;
    public int costMoney;
    public int vipDays;

}
