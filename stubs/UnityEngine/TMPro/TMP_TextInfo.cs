// Stand-in for TextMesh Pro's TMPro.TMP_TextInfo: nothing is laid out, so a text has one page.
namespace TMPro
{
    public class TMP_TextInfo
    {
        public int pageCount = 1;
    }
}
