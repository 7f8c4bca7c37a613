/*
 * Keeps a fixed pool of projectiles created at Start and fires one toward the mouse cursor
 * whenever any player raises OnPlayerFire. The active list runs oldest first. When no inactive
 * projectile is left, the oldest active one is reused. Projectiles return to the inactive list
 * through their OnProjectileTimeout event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LD46
{
    public class ProjectileManager : MonoBehaviour
    {
        public int maxProjectiles = 5;
        public Projectile ProjectilePrefab;
        List<Projectile> activeProjectiles;
        List<Projectile> inactiveProjectiles;
        public void FireProjectile(Vector3 fromPosition, float strength)
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = -Camera.main.transform.position.z;
            Vector3 toPosition = Camera.main.ScreenToWorldPoint(mousePosition);
            // z is zeroed so the direction stays in the plane. From (2,1) to a cursor at (5,5),
            // the direction is (3,4)/5 = (0.6,0.8,0).
            Vector3 fromPos = Vector3.Scale(fromPosition, new Vector3(1, 1, 0));
            Vector3 direction = Vector3.Normalize(toPosition - fromPos);

            Projectile projectile = GetProjectile();
            projectile.MoveTo(fromPosition);
            // The direction is a unit vector, so the launch speed equals strength; if the cursor
            // sits on the shot position, Normalize gives zero.
            projectile.Shoot(direction * strength);
        }

        // Start is called before the first frame update
        void Start()
        {
            activeProjectiles = new List<Projectile>();
            inactiveProjectiles = new List<Projectile>();
            // The static event is removed in OnDestroy so a destroyed level stops receiving shots.
            PlayerController.OnPlayerFire += FireProjectile;
            CreateProjectiles();
        }

        void OnDestroy()
        {
            PlayerController.OnPlayerFire -= FireProjectile;
            foreach (Projectile p in activeProjectiles)
            {
                p.OnProjectileTimeout -= DisableProjectile;
                p.Disable();
            }
            foreach (Projectile p in inactiveProjectiles)
            {
                p.OnProjectileTimeout -= DisableProjectile;
            }
        }

        void CreateProjectiles()
        {
            for (int i = 0; i < maxProjectiles; i++)
            {
                Projectile p = Instantiate(ProjectilePrefab);
                // Parenting means the pooled projectiles are destroyed with this object.
                p.transform.parent = transform;
                p.OnProjectileTimeout += DisableProjectile;
                p.Disable();
                inactiveProjectiles.Add(p);
            }
        }

        void DisableProjectile(Projectile target)
        {
            // The Contains check ignores timeouts from projectiles that are already inactive, so
            // none is added twice.
            if (activeProjectiles.Contains(target))
            {
                target.Disable();
                activeProjectiles.Remove(target);
                inactiveProjectiles.Add(target);
            }
        }

        Projectile GetProjectile()
        {
            Projectile projectile;
            if (inactiveProjectiles.Count > 0)
            {
                projectile = inactiveProjectiles[0];
                inactiveProjectiles.Remove(projectile);
                activeProjectiles.Add(projectile);
            }
            else
            {
                // Moving the reused one to the end makes the next reuse take the next oldest.
                projectile = activeProjectiles[0];
                activeProjectiles.Remove(projectile);
                activeProjectiles.Add(projectile);
            }
            return projectile;
        }
    }
}
