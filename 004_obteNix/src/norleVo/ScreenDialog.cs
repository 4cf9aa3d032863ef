/*
 * Holds the title, subtitle and content strings for one screen. IsEmpty is true only when all
 * three are null or empty, which is the state Clear leaves behind by setting all three to null.
 */
namespace norleVo
{
    //Class that holds the dialog stings for each screen
    public class ScreenDialog
    {
        public string Title, SubTitle, Content;

        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(SubTitle) && string.IsNullOrEmpty(Content);
            }
        }

        public ScreenDialog(string title, string subtitle, string content)
        {
            this.Title = title;
            this.SubTitle = subtitle;
            this.Content = content;
        }

        public void Clear()
        {
            Title = SubTitle = Content = null;
        }
    }
}
