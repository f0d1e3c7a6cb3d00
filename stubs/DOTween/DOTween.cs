// Stand-in for DOTween: the game only imports its namespace, so the namespace alone is declared.
namespace DG.Tweening
{
}
