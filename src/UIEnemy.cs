/// <summary>
/// Enemy card view showing two strength values. When special is set it replaces defense if attack
/// is set, otherwise it replaces attack.
/// </summary>
public class UIEnemy : UICardBase
{
    public UILabel AttackLabel;
    public UILabel DefenseLabel;
    public UISprite AttackImage;
    public UISprite DefenseImage;
    public UISprite Image;

    public override void Init(Card cardModel)
    {
        // The base fills the shared labels and sprites, binds the model and dispatches DECK before
        // the enemy values are set.
        base.Init(cardModel);

        CardDesctiption description = this.cardModel.description;

        Utils.setSprite(Image, description.image);

        // The model must be an Enemy; any other card gives null here and the next line throws.
        Enemy enemy = cardModel as Enemy;

        int attack = 0;
        int defense = 0;

        // Example: attack 3, defense 2, special 4 shows attack 3 and magic 4; attack 0, defense 2,
        // special 4 shows magic 4 and defense 2.
        if (enemy.special > 0)
        {
            if (enemy.attack > 0)
            {
                attack = enemy.attack;
                AttackImage.spriteName = "Card-Front-Enemy-Attack";
                defense = enemy.special;
                DefenseImage.spriteName = "Card-Front-Enemy-Magic";
            }
            else
            {
                attack = enemy.special;
                AttackImage.spriteName = "Card-Front-Enemy-Magic";
                defense = enemy.defense;
                DefenseImage.spriteName = "Card-Front-Enemy-Defense";
            }
        }
        else
        {
            attack = enemy.attack;
            AttackImage.spriteName = "Card-Front-Enemy-Attack";
            defense = enemy.defense;
            DefenseImage.spriteName = "Card-Front-Enemy-Defense";
        }

        setValue(AttackLabel,  AttackImage, attack);
        setValue(DefenseLabel, DefenseImage, defense);
    }


    /// <summary>
    /// A zero or negative value hides both label and icon.
    /// </summary>
    private void setValue(UILabel label, UISprite sprite, int value)
    {
        bool visible = value > 0;
        
        // A hidden label keeps whatever text it had before; only the enabled flags change.
        if (visible) 
            label.text = string.Format("{0}", value);
        
        label.enabled = visible;
        sprite.enabled = visible;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        // Unlike the base labels, Image is not null-checked here.
        Image.MakePixelPerfect();
    }
}
