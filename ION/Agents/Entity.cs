using System;
using ION.Meta;

namespace ION.Agents
{
    /// <summary>
    /// Represents a named element which has properties and relations.
    /// </summary>
    public interface IEntity : IElement
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the properties, by their names.
        /// </summary>
        Namespace<IProperty> Properties { get; }

        /// <summary>
        /// Gets the relations, by their names.
        /// </summary>
        Namespace<IRelation> Relations { get; }
    }

    /// <summary>
    /// A named element which has properties and relations.
    /// </summary>
    public abstract class Entity : Element, IEntity
    {
        /// <summary>
        /// The name.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// The properties.
        /// </summary>
        private readonly Namespace<IProperty> properties = new Namespace<IProperty>();

        /// <summary>
        /// The relations.
        /// </summary>
        private readonly Namespace<IRelation> relations = new Namespace<IRelation>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Entity"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected Entity( string name )
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets the properties, by their names.
        /// </summary>
        public Namespace<IProperty> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Gets the relations, by their names.
        /// </summary>
        public Namespace<IRelation> Relations
        {
            get { return relations; }
        }

        /// <summary>
        /// Returns the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
