/*
 * Base class for work run on a background thread. Update calls UpdateTask and then sleeps the
 * given milliseconds, looping until RequestStop sets the volatile flag, which is checked once per
 * pass.
 */
using System.Threading;

public class ThreadTask
{
    volatile bool m_bAbort;

    int m_iSleepMs;

    protected ThreadTask(int iSleepMs)
    {
        m_iSleepMs = iSleepMs;
    }

    public void Update()
    {
        
        while (!m_bAbort)
        {
            UpdateTask();
            Thread.Sleep(m_iSleepMs);
        }
    }

    public virtual void UpdateTask()
    {

    }

    public virtual void OnTaskStarted()
    {

    }

    public virtual void OnTaskAbort()
    {

    }

    

    public void RequestStop()
    {
        m_bAbort = true;
    }
};
