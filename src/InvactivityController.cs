/*
 * Detects player inactivity and runs a countdown while the player is inactive. StartMonitoring
 * polls UICamera's last touch position every 0.3 seconds. Each change cancels any pending
 * inactivity, leaves the inactive state and schedules TriggerInactive after delayTime seconds.
 * Entering inactivity fades tweenTarget in and counts down GameStateController's timeLimit once a
 * second. Reaching zero stops monitoring and calls the StartMonitoring callback once.
 */
using UnityEngine;
using System;

public class InvactivityController : MonoBehaviour
{
    public float delayTime = 5f;

    public GameObject tweenTarget;


    private Action onTimeLimitReached;
    public Action<bool> onInactiveChange;

    public UILabel timeLabel;

    private float timeStart;
    private float currentTime;
    private Vector2 recordedPosition;

    /// <summary>
    /// Records whether the last change entered inactivity; TriggerActive checks it before leaving.
    /// </summary>
    private bool isInactive = false;
 

    void Start()
    {
        Reset();
    }

    void UpdateLabel()
    {
        timeLabel.text = Utils.FormatTime(currentTime);
    }

 

    void Tick()
    {
        var now = Time.time;
        // Subtracts the real elapsed time rather than a fixed second and clamps at zero. For
        // example, 10 left and 1.0 s since the last tick gives 9.
        currentTime = Mathf.Max(0, currentTime - (now - timeStart));
        timeStart = now;
        if (currentTime == 0)
        {
            TriggerTimeLimit();
        }

        UpdateLabel();
    }

    public void StartMonitoring(Action onLimitReached)
    {
        Reset();
        onTimeLimitReached = onLimitReached;

        // recordedPosition was just reset to zero, so the first poll treats any non-zero touch
        // position as movement and starts the delay.
        InvokeRepeating("MonitorPositionTick", 0.0f, 0.3f);
    }

    public void StopMonitoring(bool resetCalback = true)
    {

        // TriggerTimeLimit passes false so the callback survives until it has been invoked.
        if (resetCalback)
            onTimeLimitReached = null;

        CancelInvoke("MonitorPositionTick");
        CancelInvoke("Tick");
        CancelInvoke("TriggerInactive");
        SetActive(tweenTarget, false);
    }

    public void Reset()
    {
        recordedPosition = new Vector2();
        StopMonitoring();
    }
    

    public void OnInactiveChange(bool isInactive, bool brodcast = true)
    {
         
        CancelInvoke("Tick");
        

        timeStart = Time.time;
        // Entering and leaving inactivity both restart the countdown at the full limit. The
        // immediate Tick refreshes the label, and with a zero limit it fires the time limit at
        // once.
        currentTime = GameStateController.Get.timeLimit;
        Tick();


        if (isInactive)
            InvokeRepeating("Tick", 1.0f, 1.0f);

         

        SetActive(tweenTarget, isInactive);


        
        if (onInactiveChange != null && brodcast)
            onInactiveChange(isInactive);

        this.isInactive = isInactive;
    }


    void SetActive(GameObject target, bool isActive)
    {

        if (isActive)
        {
            NGUITools.SetActive(target, true);
            var alpha = TweenAlpha.Begin(target,
                   0.2f,
                   1.0f);

            alpha.SetOnFinished(() =>
            {
            });
        } else
        {
            
            var alpha = TweenAlpha.Begin(target,
                   0.2f,
                   0.0f);
            
            // The target is deactivated only after it has faded out.
            alpha.SetOnFinished(() =>
            {
                NGUITools.SetActive(target, false);
            });
        }
    }


    private void TriggerInactive()
    {
        OnInactiveChange(true);
    }

    private void TriggerActive()
    {
        if (isInactive)
            OnInactiveChange(false);

        CancelInvoke("TriggerInactive");

    }

    private void TriggerTimeLimit()
    {
        StopMonitoring(false);
        if (onTimeLimitReached != null)
        {
            onTimeLimitReached();
            onTimeLimitReached = null;
        }
    }
    void MonitorPositionTick()
    {
        if (UICamera.lastTouchPosition != recordedPosition)
        {
            recordedPosition = UICamera.lastTouchPosition;
            TriggerActive();


             

            // Each movement re-arms this timer after TriggerActive cancelled the previous one, so
            // inactivity needs delayTime seconds without movement.
            Invoke("TriggerInactive", delayTime);
        }
    }

}
