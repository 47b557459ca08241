/*
 * Describes one queued operation on a radio: what to do, which radio, and how far it has moved
 * from Pending toward a final state. Each new task takes its id from a shared static counter and
 * records its creation time. Started and Completed stay DateTime.MinValue until set. State,
 * Progress, TaskObject and the timestamps are changed only through the public setters.
 */
namespace DalleTro.RadioNetworkEngine
{
  using System;

  public class RadioTask
  {
    public enum TaskType
    {
      UpgradeFirmware,
        UploadRadioSettings,
        ReadRadioSettings,
        UploadGlobalRadioSettings,
        ResetRadio,
        ReadGlobalSettings,
        UploadGlobalSettingsToAll,
        ReadDiagnostics,
        NetworkScan,
        ReadAttribute,
        UploadAttribute,
        ReadStats,
        UploadDataMaskToAll,
        UploadRepeaterRegistratiosToAll,
        GlobalUpgradeFirmware,
        ClearStatistics,
        QueryLocalUA
    }

    public enum TaskState
    {
      Pending,
        Processing,
        Processed,
        Failed,
        Aborted
        }

    /// <summary>
    /// Shared by all tasks. It is incremented before use, so the first id handed out is 1.
    /// </summary>
    private static int g_taskId = 0;
    private int       m_taskId;

    private static int GetTaskId()
    {
      // After Int32.MaxValue the counter wraps to 0, so ids repeat once about 2^31 tasks have been
      // created.
      if(g_taskId == Int32.MaxValue)
        g_taskId = 0;
      else
        g_taskId++;

      return g_taskId;
    }

    /// <summary>
    /// 65535 (0xFFFF) is also the value the two-argument constructor passes.
    /// </summary>
    private ushort m_oldUA = 65535;
    private RadioNetworkObject    m_radio;
    private TaskType              m_task;
    private TaskState             m_state;
    private object                m_taskObject;
    private string                m_progress;
    private DateTime              m_created;
    private DateTime              m_started;
    private DateTime              m_completed;

    #region Properties
    public int TaskId
    {
      get { return m_taskId; }
    }

    public RadioNetworkObject Radio
    {
      get { return m_radio; }
    }

    public RadioNetwork RadioNetwork
    {
      // Reads through the radio, so Radio must not be null.
      get { return m_radio.RadioNetwork; }
    }

    public ushort OldUA
    {
        get { return m_oldUA; }
    }

    public TaskType Task
    {
      get { return m_task; }
    }

    public TaskState State
    {
      get { return m_state; }
      set { m_state = value; }
    }

    public object TaskObject
    {
      get { return m_taskObject; }
      set { m_taskObject = value; }
    }

    public string Progress
    {
      get { return m_progress; }
      set { m_progress = value; }
    }

    public DateTime Created
    {
      get { return m_created; }
    }

    public DateTime Started
    {
      get { return m_started; }
      set { m_started = value; }
    }

    public DateTime Completed
    {
      get { return m_completed; }
      set { m_completed = value;}
    }

    public bool IsDiag
    {
      get { return m_task == TaskType.ReadDiagnostics; }
    }

    public bool IsNetworkScan
    {
      get { return m_task == TaskType.NetworkScan; }
    }

    public bool IsStats
    {
        get { return m_task == TaskType.ReadStats; }
    }
    #endregion

    /// <summary>
    /// oldUA is kept as given. The task starts in Pending with empty progress and unset start and
    /// completion times.
    /// </summary>
    public RadioTask(RadioNetworkObject radio, TaskType task, ushort oldUA)
    {
      this.m_taskId = GetTaskId();
      this.m_radio = radio;
      this.m_oldUA = oldUA;
      this.m_task = task;
      this.m_state = TaskState.Pending;
      this.m_progress = string.Empty;
      this.m_created = DateTime.Now;
      this.m_started = DateTime.MinValue;
      this.m_completed = DateTime.MinValue;
    }

    public RadioTask(RadioNetworkObject radio, TaskType task)
        : this(radio, task, 0xFFFF)
    {
    }
  }
}
