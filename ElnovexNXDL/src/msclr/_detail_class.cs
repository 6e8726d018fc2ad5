/*
 * Declares two static strings: _safe_true takes the nested struct's read-only string, and
 * _safe_false is null.
 */
using System;

namespace msclr {
  internal struct _detail_class {
    public static String _safe_true = _detail_class.dummy_struct.dummy_string;
    public static String _safe_false = null;

    public struct dummy_struct {
      public static readonly String dummy_string = "";
    }
  }
}
