/// <summary>
/// Integer ids for products: the values 0 to 11 each appear once, declared out of numeric order.
/// </summary>
public enum ProductId
{
    // Fields
    Anonymous = 10,
    Cardinalita = 11,
    CarGest = 5,
    Collect = 8,
    Jigo = 9,
    Evsavex = 6,
    Oltre3d = 0,
    Oltre3dCinquestelle = 3,
    PaintPro = 2,
    ProTech = 4,
    TouchFlow = 1,
    TouchFlowManager = 7
}
