-- Base de données des jeux 002 et 003 : les joueurs et leurs points
CREATE DATABASE IF NOT EXISTS db_space_invaders;
USE db_space_invaders;

CREATE TABLE IF NOT EXISTS t_joueur
(
    idJoueur INT AUTO_INCREMENT PRIMARY KEY,
    jouPseudo VARCHAR(255) NOT NULL,
    jouNombrePoints INT NOT NULL DEFAULT 0
);
