/*
 * Holds per-connection state: three public flags plus a connection view-model, a list of types and
 * a target type, each reached through plain get/set methods with no checks or change notification.
 */
using System;
using System.Collections.Generic;

public class ConnectionContext
{
    public bool IsOpen;
    public bool IsSelected;
    public bool IsPending;
    private LorvaTia.ViewModel.ConnectionControlVM connectionControl;
    /// <summary>
    /// Starts as an empty list; SetKnownTypes stores the caller's list reference itself, so later
    /// changes to that list show here.
    /// </summary>
    private List<Type> knownTypes = new List<Type>();
    private Type targetType;

    public LorvaTia.ViewModel.ConnectionControlVM GetConnectionControl()
    {
        return connectionControl;
    }


    public void SetConnectionControl(LorvaTia.ViewModel.ConnectionControlVM value)
    {
        connectionControl = value;
    }

    public List<Type> GetKnownTypes()
    {
        return knownTypes;
    }


    public void SetKnownTypes(List<Type> value)
    {
        knownTypes = value;
    }


    public Type GetTargetType()
    {
        return targetType;
    }


    public void SetTargetType(Type value)
    {
        targetType = value;
    }
}
