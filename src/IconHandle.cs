/*
 * Wraps an Icon with a flag that says whether disposing this wrapper should also dispose that
 * icon.
 */
using System.Drawing;

/// <summary>
/// アイコンのハンドリングを行うクラス
/// </summary>
public readonly struct IconHandle : System.IDisposable
{
    // メンバ
    private readonly Icon _icon;
    private readonly bool _dispose;

    // プロパティ
    public Icon Icon => _icon;

    // パブリックメソッド
    public IconHandle(Icon icon, bool dispose = false)
    {
        _icon = icon;
        _dispose = dispose;
    }

    public void Dispose()
    {
        // Borrowed icons stay alive here, and only owned ones are released.
        if (_dispose)
        {
            Icon?.Dispose();
        }
    }
}
