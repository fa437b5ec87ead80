/*
 * Pairs a query delegate that lists the allowed values with a rule that validates, stores and
 * re-sends them. Validation, configuration and reconfiguration all forward to the rule, and a null
 * rule passes true to the base constructor.
 */
using System.Collections.Generic;

/// <summary>
/// Feature whose allowed values the device lists.
/// </summary>
internal class ListFeature<T> : FeatureBase<T>, IFeatureHandle<T>
{
    private readonly ListQueryHandler query;
    private readonly ISettableFeatureValidator<T> rule;

    public ListFeature(FeatureId id, ListQueryHandler query, ISettableFeatureValidator<T> rule)
        : base(id, rule == null)
    {
        this.query = query;
        this.rule = rule;
        if (rule != null)
        {
            // Gives the rule a reference back to this feature.
            rule.SetFeature(this);
        }
    }

    public List<T> QueryList(IDeviceModel deviceModel)
    {
        // Each call asks the query afresh; nothing is cached.
        return query(deviceModel, this);
    }

    public override bool CanQuery(IDeviceModel deviceModel)
    {
        // Querying needs a model bound to a device.
        return deviceModel != null && deviceModel.Device != null;
    }

    protected override bool DoValidate(IDeviceModel deviceModel, T newValue, out T checkedValue)
    {
        return rule.Validate(deviceModel, newValue, out checkedValue);
    }

    protected override bool DoConfigure(IDeviceModel deviceModel, T newValue, ref ChangeCategories changedCategories)
    {
        return rule.Configure(deviceModel, newValue, ref changedCategories);
    }

    protected override void DoReconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories)
    {
        rule.Reconfigure(deviceModel, ref changedCategories);
    }

    public delegate List<T> ListQueryHandler(IDeviceModel deviceModel, IFeatureHandle<T> feature);
}
