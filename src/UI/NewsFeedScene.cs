/*
 * Text popup that shows string data; data of any other type keeps the label's previous text.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    //popup hien thi thong bao
    public class NewsFeedScene : SSController
    {
        public Text lb;

        public NewsFeedScene() { }

        public override void OnSet(object data)
        {
            base.OnSet(data);
            if (data is string)
            {
                this.lb.text = data as string;
            }
        }
    }
}
