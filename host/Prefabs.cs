using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The prefabs that GlobalPrefabs hands out, named as the scripts ask for them: the board cell,
    /// one block per tile kind, the guides, the hero, the death flag, the finger and the hint panel.
    /// Built while GameObject.CreatingAssets is set, so they are assets.
    /// </summary>
    public static class Prefabs
    {
        public static GameObject[] All()
        {
            return new[]
            {
                GridCell(),
                Block<BlueCube>("Block Blue"),
                Block<BlockRed>("Block Red"),
                Special<BlockThrow>("Block Throw"),
                Special<BlockMoveBoard>("Block MoveBoard"),
                Special<BlockMoveLine>("Block MoveLine"),
                Special<BlockSwap>("Block Swap"),
                Count(),
                Block<BlockStart>("Block Start"),
                Block<BlockEnd>("Block End"),
                Portal(),
                TextSelector("Text Selector (Side)"),
                TextSelector("Text Selector (Top)"),
                Player(),
                Make.Sprite("Flag Death", null).gameObject,
                Make.Sprite("Finger", null).gameObject,
                Tutorial()
            };
        }

        /// <summary>
        /// A cell: child 0 "Sprite" (feedback animator) holding the cover, the shadow, the
        /// selectable pulse and a first block (ReplaceBlock destroys it); the flag; the crack,
        /// whose "Crack" state calls AnimationAnchors.OnCellCrack; a collider that taps hit.
        /// </summary>
        static GameObject GridCell()
        {
            GameObject root = Make.Obj("Grid Cell");
            GridCell cell = root.AddComponent<GridCell>();
            BoxCollider box = root.AddComponent<BoxCollider>();
            box.size = new Vector3(2f, 2f, 1f);

            GameObject sprite = Make.Obj("Sprite", root.transform);
            Make.Animator(sprite);
            Make.Sprite("Block Gray", sprite.transform);
            Make.Sprite("Block Shadow", sprite.transform);
            Make.Sprite("Selectable", sprite.transform).gameObject.AddComponent<SelectableBlockAnimation>();
            Block<BlueCube>("Block Blue").transform.SetParent(sprite.transform, false);

            cell.Flag = Make.Obj("Flag", root.transform);
            Make.Animator(cell.Flag);
            Make.Sprite("Flag Sprite", cell.Flag.transform);

            cell.CrackObj = Make.Obj("Crack Holder", root.transform);
            GameObject crack = Make.Obj("Crack", cell.CrackObj.transform);
            crack.SetActive(false);
            crack.AddComponent<SpriteRenderer>();
            crack.AddComponent<AnimationAnchors>();
            Make.Animator(crack, new RuntimeAnimatorController()
                .AddState("Idle", 1f, loop: true)
                .AddState("Crack", 0.5f).AddEvent("Crack", 0.6f, "OnCellCrack")
                .AddTrigger("Crack", "Crack"));

            cell.RegularShadow = Resources.Load<Sprite>("GameSprites/BlockShadow");
            cell.RadialShadow = Resources.Load<Sprite>("GameSprites/RadialShadow");
            return root;
        }

        /// <summary>A tile kind: its block component and the SpriteRenderer that covers fade.</summary>
        static GameObject Block<TBlock>(string name) where TBlock : Block
        {
            GameObject root = Make.Obj(name);
            root.AddComponent<SpriteRenderer>();
            root.AddComponent<TBlock>();
            return root;
        }

        /// <summary>A special tile: symbols over and under the cover, its effect animation and particles.</summary>
        static GameObject Special<TBlock>(string name) where TBlock : SpecialBlock
        {
            GameObject root = Block<TBlock>(name);
            SpecialBlock block = root.GetComponent<SpecialBlock>();
            block.SymbolUnder = Make.Sprite("Symbol Under", root.transform);
            block.SymbolOver = Make.Sprite("Symbol Over", root.transform);
            GameObject anim = Make.Obj("Anim", root.transform);
            anim.AddComponent<SpriteRenderer>();
            block.Anim = anim.AddComponent<Animation>();
            block.Particle = Make.Obj("Particle", root.transform).AddComponent<ParticleSystem>();
            return root;
        }

        static GameObject Portal()
        {
            GameObject root = Special<BlockPortal>("Block Portal");
            BlockPortal portal = root.GetComponent<BlockPortal>();
            portal.ParticleIn = Make.Obj("Particle In", root.transform).AddComponent<ParticleSystem>();
            portal.ParticleOut = Make.Obj("Particle Out", root.transform).AddComponent<ParticleSystem>();
            return root;
        }

        /// <summary>The Count tile: its lamp first, "Base", the number (the only TextMesh) and the eight arrows.</summary>
        static GameObject Count()
        {
            GameObject root = Block<BlockCount>("Block Count");
            BlockCount count = root.GetComponent<BlockCount>();
            Make.Animator(root);
            Make.Sprite("Lamp", root.transform);
            Make.Sprite("Base", root.transform);
            count.Txt = TextMesh("Text", root.transform);
            foreach (string arrow in new[] { "N", "NE", "NW", "E", "W", "S", "SE", "SW" })
                Make.Sprite(arrow, root.transform).transform.localScale = Vector3.zero;
            return root;
        }

        /// <summary>A row or column guide: the hazard count in its lamp, and its glows.</summary>
        static GameObject TextSelector(string name)
        {
            GameObject root = Make.Obj(name);
            TextSelector selector = root.AddComponent<TextSelector>();
            selector.TextColor = Sweeper.Types.Red;
            selector.Lamp = Make.Sprite("Lamp", root.transform);
            selector.Txt = TextMesh("Text", root.transform);
            selector.WhiteGlow = Make.Sprite("White Glow", root.transform);
            selector.RedGlow = Make.Sprite("Red Glow", root.transform);
            return root;
        }

        /// <summary>A TextMesh showing "0", with the MeshRenderer that Grid.SetShown toggles.</summary>
        static TextMesh TextMesh(string name, Transform parent)
        {
            GameObject go = Make.Obj(name, parent);
            go.AddComponent<MeshRenderer>();
            TextMesh text = go.AddComponent<TextMesh>();
            text.text = "0";
            return text;
        }

        static GameObject Player()
        {
            GameObject root = Make.Obj("Player");
            Make.Hero(root, false);
            root.AddComponent<Player>().ClickTime = 0.4f;
            return root;
        }

        /// <summary>
        /// The hint panel: a Canvas on the root (for the UI camera), the message panel (inactive
        /// until a hint shows) with its "Hint" text and "OK" button.
        /// </summary>
        static GameObject Tutorial()
        {
            GameObject root = Make.Ui("Tutorial", null, typeof(Canvas));
            TutorialDynamic tutorial = root.AddComponent<TutorialDynamic>();
            tutorial.RestartDelay = 0.1f;
            GameObject message = Make.Ui("Tutorial Message", root.transform, typeof(Image)).At(1440, 0);
            Make.Text("Hint", message.transform);
            Make.Ui("OK", message.transform, typeof(Image), typeof(Button));
            message.SetActive(false);
            tutorial.TutorialMessageObj = message;
            return root;
        }
    }
}
