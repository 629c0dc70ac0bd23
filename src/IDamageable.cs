/// <summary>
/// Something a bullet can hurt.
/// </summary>
public interface IDamageable
{
    void OnHit(float hp);
}
