/*
 * Stores two switches, vibration and the ABKey flag, in PlayerPrefs as 1 for on and 2 for off. A
 * missing key reads as on, so both switches start on until first set. Any stored value other than
 * 1 reads as off.
 */
using UnityEngine;

public class SettingConfig {

	public static bool IsVibrate()
    {
        if(!PlayerPrefs.HasKey("Vibrate"))
        {
            return true;
        }
        int  vibrate = PlayerPrefs.GetInt("Vibrate");
        if(vibrate == 1)
        {
            return true;
        }
        return false;
    }
    public static void SetVibrate(bool _value)
    {
        if(_value)
        {
        PlayerPrefs.SetInt("Vibrate", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Vibrate", 2);
        }
    }

    public static bool IsBandA()
    {
        if (!PlayerPrefs.HasKey("ABKey"))
        {
            return true;
        }
        int ABKey = PlayerPrefs.GetInt("ABKey");
        if (ABKey == 1)
        {
            return true;
        }
        return false;
    }
    public static void SetABKey(bool _Value)
    {
        if(_Value)
        {
        PlayerPrefs.SetInt("ABKey", 1);
        }
        else
        {
        PlayerPrefs.SetInt("ABKey", 2);
        }
    }
}
