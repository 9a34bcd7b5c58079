/*
 * Carries the outcome of one halt attempt: the exception it raised, or null when constructed
 * without one, fixed once constructed.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>停止動作の結果を保持するためのクラス</summary>
  public class HaltOperationResult {
    public Exception Exception { get; private set; }

    public HaltOperationResult()
      : this(null)
    {
    }

    public HaltOperationResult(Exception exception) {
      this.Exception = exception;
    }
  }
}
