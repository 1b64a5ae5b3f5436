/*
 * Callback signature that hands over an array of form hosts together with an exception.
 */
using System;
using DaldeRix.SkinEditor.Design;

namespace DaldeRix.SkinEditor 
{
    public delegate void EndNewSkinHandler(FormHost[] formHostes, Exception exception);
}
