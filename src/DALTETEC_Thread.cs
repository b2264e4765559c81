/*
 * Runs a ThreadTask's Update loop on its own Thread. AbortThread asks the task to stop, waits for
 * the thread to end and then calls OnTaskAbort; the finalizer does the same.
 */
using System.Threading;
using UnityEngine;


public class DALTETEC_Thread
{
    public enum Priorities
    {
        LOW = 1000,
        NORMAL = 500,
        HIGH = 250,
        REAL_TIME = 60
    };

    Thread m_pThread;
    int m_iSleepTime;
    ThreadTask m_pTask;
    Priorities m_ePriority = Priorities.LOW;

    public DALTETEC_Thread(ThreadTask pTask, Priorities ePriority = Priorities.NORMAL)
    {
        m_ePriority = ePriority;
        m_pTask = pTask;
    }

    ~DALTETEC_Thread()
    {
        AbortThread();
    }

    public override string ToString()
    {
        return GetType().ToString() + "::";
    }

    /// <summary>
    /// Spins until the new thread reports alive, waits 1 ms, then calls OnTaskStarted on the
    /// calling thread.
    /// </summary>
    private void StartThread()
    {
        m_iSleepTime = (int)m_ePriority;
        m_pThread = new Thread(m_pTask.Update);
        m_pThread.Start();

        while (m_pThread.IsAlive == false) ;

        Thread.Sleep(1);
        m_pTask.OnTaskStarted();
    }

    /// <summary>
    /// Does nothing until a thread exists. Join blocks the caller until the task finishes its
    /// current pass and sleep.
    /// </summary>
    public void AbortThread()
    {
        if (m_pThread == null)
            return;

        if (m_pTask == null)
            return;

       m_pTask.RequestStop();
        m_pThread.Join();
        m_pThread = null;
        m_pTask.OnTaskAbort();
    }
};
