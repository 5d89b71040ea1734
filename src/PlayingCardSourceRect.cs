using UnityEngine;

public partial class PlayingCard
{
    /// <summary>
    /// Index 0 is the top-left cell of the card sheet and the count runs along each row, so 10 is
    /// the first cell of the second row. The sheet covers mTextureDrawablePercentage of the texture
    /// from its bottom-left corner, where Unity's texture coordinates start.
    /// </summary>
    public static void GetSourceRectForIndex(int index, out Vector2 tiling, out Vector2 offset)
    {
        int columns = (int)uvAnimationTileX;
        int column = index % columns;
        int row = index / columns;

        tiling = new Vector2(mTextureDrawablePercentage.x / uvAnimationTileX,
                             mTextureDrawablePercentage.y / uvAnimationTileY);

        // Row 0 is the top row, so it has the highest offset.
        offset = new Vector2(column * tiling.x, (uvAnimationTileY - 1 - row) * tiling.y);
    }
}
