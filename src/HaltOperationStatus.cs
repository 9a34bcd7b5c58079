/*
 * States of a halt operation, from ready to its outcome.
 */
using System;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>停止動作の状態</summary>
  public enum HaltOperationStatus {
    Ready,
    Running,
    Halting,
    Halted,
    Aborted,
    Failed,
  }
}
