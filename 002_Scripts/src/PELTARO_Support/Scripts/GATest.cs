/*
 * Test behaviour that drives AnalyticsManager.instance: its public methods send a sample event,
 * transaction, exception or session call, and AutoLog toggles a timer under which Update repeats
 * the sample event.
 */
using UnityEngine;
using PELTARO;

public class GATest : MonoBehaviour {

    /// <summary>
    /// A negative value means auto-logging is off; otherwise it counts the seconds since the last
    /// automatic event.
    /// </summary>
    float autofirelogTime = -1.0f;
    float fireescapetime = 2.0f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (autofirelogTime >= 0)
        {
            autofirelogTime += Time.deltaTime;

            // With the 2-second interval, a frame that takes the timer from 1.98 to 2.01 fires one
            // event and restarts at 0, so the extra 0.01 is dropped.
            if (autofirelogTime >= fireescapetime)
            {
                GALog();

                autofirelogTime = 0;
            }
        }
    }

    public void GALog()
    {
        AMDictionary parameters = new AMDictionary();
        parameters.Add("StringTest", "This is a string");
        parameters.Add("IntTest", 10);
        parameters.Add("DoubleTest", 100.0);

        AnalyticsManager.instance.LogEventWithData("TestEvent", parameters);
    }

    public void AutoLog()
    {
        if (autofirelogTime < 0)
        {
            autofirelogTime = 0;
        }
        else
        {
            autofirelogTime = -1;
        }
    }

    public void GATransactionLog()
    {
        AnalyticsManager.instance.LogTransaction("transIDTest", "affiliation", 10.0, 0.1, 20.5,
            "currencyCodeTest", 5.0f);
    }

    public void GAExceptionLog()
    {
        AnalyticsManager.instance.LogException("ExceptionTest", false);
    }

    public void StartSession()
    {
        AnalyticsManager.instance.StartSession();
    }

    public void EndSession()
    {
        AnalyticsManager.instance.EndSession();
    }
}
